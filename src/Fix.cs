using UnityEngine;

/// <summary>
/// Puts a broken building's pieces back where they stood and shows its intact model again.
/// </summary>
public class Fix : MonoBehaviour
{
    private BuildingShared bs;

    void Awake()
    {
        bs = GetComponent<BuildingShared>();
    }

    public void FixObjects()
    {
        for (int i = 0; i < bs.childTrans.Length; i++)
        {
            bs.rbs[i].isKinematic = true;
            bs.rbs[i].useGravity = false;
            bs.rbs[i].velocity = Vector3.zero;
            bs.childTrans[i].position = bs.positions[i];
            bs.childTrans[i].rotation = bs.rots[i];
        }

        bs.FixComplete();
    }
}
