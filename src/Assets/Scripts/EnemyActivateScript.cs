/*
 * Records, once at Start, each enemy whose colliders overlap this object's BoxCollider.
 * WakeEnemies later sets Activated on each recorded enemy so it starts acting. Enemies that enter
 * the box after Start are not recorded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EnemyActivateScript : MonoBehaviour
{
    private List<Transform> objectsInBox = new List<Transform>();
    // Start is called before the first frame update
    void Start()
    {
        GetObjectsInBoxCollider(GetComponent<BoxCollider>());
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void WakeEnemies()
    {
        for (int i = 0; i<objectsInBox.Count;i++)
        {

            // Entries can be destroyed after Start; Unity's null comparison skips them.
            if (objectsInBox[i] != null)
            {
                if (objectsInBox[i].GetComponent<EnemyController>() != null)
                {
                    objectsInBox[i].GetComponent<EnemyController>().Activated = true;
                }

                if (objectsInBox[i].GetComponent<SimpleEnemyController>() != null)
                {
                    objectsInBox[i].GetComponent<SimpleEnemyController>().Activated = true;
                }
            }
        }
    }


    void GetObjectsInBoxCollider(BoxCollider collider)
    {
        // Builds a world-space box matching the collider: the center offset is rotated into world
        // space and the half extents are scaled by lossyScale, so size (4,2,4) at scale (2,1,1)
        // gives (4,1,2). Mask -1 tests all layers.
        Collider[] colliders = Physics.OverlapBox(
            collider.transform.position + collider.transform.rotation * collider.center,
            Vector3.Scale(collider.size * 0.5f, collider.transform.lossyScale),
            collider.transform.rotation,
            -1);


        foreach (var col in colliders)
        {
            Transform parent = col.transform;

            // Walks up from the hit collider to the nearest ancestor with the controller, stopping
            // at the root; if none has it, the check below fails.
            while (parent.parent != null && parent.GetComponent<SimpleEnemyController>() == null)
            {
                parent = parent.parent;
            }
            // Contains keeps one entry per enemy even when it has several colliders, and the box's
            // own object is excluded.
            if (
                   parent.GetComponent<SimpleEnemyController>() != null

                && (parent.gameObject != transform.gameObject)
                && (!objectsInBox.Contains(parent))

                )
            {
                objectsInBox.Add(parent);
            }

            // The second pass repeats the walk for EnemyController; a root with both controllers
            // is still added only once.
            parent = col.transform;
            while (parent.parent != null && parent.GetComponent<EnemyController>() == null)
            {
                parent = parent.parent;
            }
            if (
                    parent.GetComponent<EnemyController>() != null

                && (parent.gameObject != transform.gameObject)
                && (!objectsInBox.Contains(parent))

                )
            {
                objectsInBox.Add(parent);
            }
        }
    }
}
