/*
 * Lets the car player press C to send out a repair pulse, and lets the giant stun the car. The
 * pulse coroutine plays an effect and waits 0.1 s. It then checks each collider within 20 units:
 * each with an enabled Fix in its parents is repaired for 20 points, and each giant that is not
 * already disabled is stunned for 100. Stun stops the car for four seconds and a second coroutine
 * turns driving back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarFixer : MonoBehaviour
{
    private GameManager manager;

    public float fixCooldown = 3f;
    private float timeSpanFix = 0f;
    public ParticleSystem ps;
    public ParticleSystem brokenps;

    private Coroutine fixCoro;

    [HideInInspector] public bool disabled = false;
    private float disabledTime = 4f;

    private void Start()
    {
        manager = FindObjectOfType<GameManager>();
    }

    void Update()
    {
        if(disabled)
        {
            return;
        }

        // The 0.2 s slack accepts a slightly early press: after a pulse at t=10 with the 3 s
        // cooldown, C works again from just after t=12.8.
        if(Input.GetKeyDown(KeyCode.C) && Time.time > timeSpanFix + fixCooldown - 0.2f)
        {

            if(fixCoro != null)
            {
                StopCoroutine(fixCoro);
            }

            fixCoro = StartCoroutine(StartFix());
        }
    }

    private IEnumerator StartFix()
    {
        timeSpanFix = Time.time;
        if(!ps.isPlaying)
        {
            ps.Play();
        }

        yield return new WaitForSeconds(0.1f);

        Collider[] cols = Physics.OverlapSphere(transform.position, 20f);
        foreach (var col in cols)
        {
            var fixObj = col.GetComponentInParent<Fix>();
            if(fixObj && fixObj.enabled)
            {
                fixObj.FixObjects();
                manager.SetScoreCar(20);
            }

            var enemy = col.GetComponent<GiantController>();
            if(enemy && !enemy.disabled)
            {
                enemy.Stun();
                manager.SetScoreCar(100);
            }
        }

    }

    public void Stun()
    {
        if(disabled)
        {
            return;
        }

        disabled = true;
        StartCoroutine(disableMovment());
        GetComponent<RCC_CarControllerV3>().enabled = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    private IEnumerator disableMovment()
    {
        if(!brokenps.isPlaying)
        {
            brokenps.Play();
        }

        yield return new WaitForSeconds(disabledTime);

        disabled = false;
        GetComponent<RCC_CarControllerV3>().enabled = true;
        brokenps.Stop();
    }
}
