/*
 * Holds state shared by a building's Break and Fix components and switches between them, so only
 * one is enabled at a time and Break starts active. Awake fills four parallel arrays, indexed
 * alike, with each broken-model child's world position, rotation, rigidbody and transform, then
 * hides the broken model. BreakCompleted enables Fix and disables Break. FixComplete shows the
 * intact model again and reverses the switch.
 */
using UnityEngine;

public class BuildingShared : MonoBehaviour
{

    [HideInInspector] public Vector3[] positions;
    [HideInInspector] public Quaternion[] rots;
    [HideInInspector] public Rigidbody[] rbs;
    [HideInInspector] public Transform[] childTrans;

    public GameObject notBroken;
    public GameObject broken;

    private Fix fix;
    private Break breakS;

    void Awake()
    {
        fix = GetComponent<Fix>();
        fix.enabled = false;

        breakS = GetComponent<Break>();

        positions = new Vector3[broken.transform.childCount];
        rots = new Quaternion[positions.Length];
        rbs = new Rigidbody[positions.Length];
        childTrans = new Transform[positions.Length];

        // Children of an inactive object can still be reached, so the loop below can read them
        // after the model is hidden.
        broken.SetActive(false);

        for (int i = 0; i < positions.Length; i++)
        {
            positions[i] = broken.transform.GetChild(i).transform.position;
            rots[i] = broken.transform.GetChild(i).transform.rotation;
            rbs[i] = broken.transform.GetChild(i).GetComponent<Rigidbody>();
            childTrans[i] = broken.transform.GetChild(i);
        }

    }

    void Update()
    {
        
    }

    public void BreakCompleted()
    {
        fix.enabled = true;
        breakS.enabled = false;
    }

    public void FixComplete()
    {
        notBroken.SetActive(true);
        broken.SetActive(false);

        fix.enabled = false;
        breakS.enabled = true;
    }
}
