/*
 * Swaps a building's intact model for its broken one, releases each shard's rigidbody to physics
 * with an outward burst, then hands control to the repair side.
 */
using UnityEngine;

public class Break : MonoBehaviour
{
    private BuildingShared bs;

    void Start()
    {
        bs = GetComponent<BuildingShared>();
    }

    void Update()
    {
        
    }

    public void BreakObject()
    {

        bs.notBroken.SetActive(false);
        bs.broken.SetActive(true);

        foreach (var brs in bs.rbs)
        {
            brs.isKinematic = false;
            brs.useGravity = true;
            brs.AddExplosionForce(15f, transform.position, 10f, 2f,ForceMode.VelocityChange);
        }

        bs.BreakCompleted();

    }
}
