/*
 * Drives the giant player with a CharacterController: walking relative to the camera, a
 * ground-slam jump and a delayed punch, all paused while stunned. Update reads input only while
 * grounded, then applies gravity and moves the controller each frame. The punch breaks buildings
 * near a hit marker after 0.9 s. The jump waits for landing, then breaks buildings and stuns the
 * car within 20 units. Each hit adds points to the giant's score through GameManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GiantController : MonoBehaviour
{

    private CharacterController characterController;

    public float speed = 6.0f;
    public float jumpSpeed = 8.0f;
    public float gravity = 20.0f;
    public Transform tpsCam;
    public Animator anim;

    private Vector3 moveDirection = Vector3.zero;
    private float attackTime = 1.5f;
    private float timeStampAttack = 0f;

    private float jumpTime = 8f;
    private float timeSpanJump = 0f;
    public Transform hitColliderTrans;

    private GameManager manager;

    private Coroutine attackCoro;

    [HideInInspector] public bool disabled = false;
    private float disabledTime = 4f;

    private void Start()
    {
        manager = FindObjectOfType<GameManager>();    
        characterController = GetComponent<CharacterController>();
    }

    void Update()
    {
        if(disabled)
        {
            return;
        }

        anim.SetBool("isGrounded", characterController.isGrounded);

        if (characterController.isGrounded)
        {
            // For 1.5 s after a punch starts, input is ignored and the horizontal movement stays
            // at the zero set when the punch began, so the giant stands still.
            if (Time.time > timeStampAttack + attackTime)
            {
                moveDirection = Input.GetAxis("Horizontal") * tpsCam.right 
                    + Input.GetAxis("Vertical") * tpsCam.forward;
                moveDirection.Normalize();
                moveDirection *= speed;
            }
  

            if (moveDirection != Vector3.zero && Time.time > timeStampAttack + attackTime)
            {
                // Atan2(x, z) measures yaw from the +Z axis, so moving along +X gives 90 degrees.
                Quaternion targetRot = Quaternion.Euler(0, Mathf.Atan2(moveDirection.x, moveDirection.z) * Mathf.Rad2Deg, 0);

                transform.rotation = Quaternion.Lerp(transform.rotation, targetRot, Time.deltaTime * 10f);
            }

            anim.SetBool("walking", moveDirection != Vector3.zero);

            if (Input.GetKeyDown(KeyCode.Slash) && Time.time > timeSpanJump + jumpTime - 0.2f)
            {
                // Scales the current move vector by four, so 6 units per second becomes 24, then
                // sets the upward speed.
                moveDirection *= 4;
                moveDirection.y = jumpSpeed;
                anim.SetTrigger("jump");

                anim.SetInteger("random", Random.Range(0, 3));

                timeSpanJump = Time.time;
                StartCoroutine(JumpingInAir());

            }

            if (Input.GetKeyDown(KeyCode.Period) && Time.time > timeStampAttack + attackTime -0.2f)
            {
                moveDirection = Vector3.zero;

                if (attackCoro != null)
                {
                    StopCoroutine(attackCoro);
                }
                attackCoro = StartCoroutine(StartAttack());

            }

        }

        // Gravity builds up in y every frame. Grounded frames outside an attack rebuild the vector
        // from input, which clears it.
        moveDirection.y -= gravity * Time.deltaTime;
        characterController.Move(moveDirection * Time.deltaTime);
    }

    private IEnumerator StartAttack()
    {
        anim.SetTrigger("punch");
        timeStampAttack = Time.time;

        yield return new WaitForSeconds(.9f);
        // The reach is the hit marker's local x scale, so scaling that transform changes the punch
        // radius.
        Collider[] cols = Physics.OverlapSphere(hitColliderTrans.position, hitColliderTrans.localScale.x);
        foreach (var col in cols)
        {
            var breakObj = col.GetComponentInParent<Break>();
            if(breakObj && breakObj.enabled)
            {
                breakObj.BreakObject();
                manager.SetScoreMan(150);
            }
        }
    }

    private IEnumerator JumpingInAir()
    {
        // Waiting one frame lets Move lift the giant off, so isGrounded is not read from the
        // takeoff frame and the slam does not fire at once.
        yield return null;

        while(!characterController.isGrounded)
        {
            yield return null;
        }

        Collider[] cols = Physics.OverlapSphere(transform.position, 20f);
        foreach (var col in cols)
        {
            var breakObj = col.GetComponentInParent<Break>();
            if (breakObj && breakObj.enabled)
            {
                breakObj.BreakObject();
                manager.SetScoreMan(150);
            }

            var carfix = col.GetComponentInParent<CarFixer>();
            if(carfix && !carfix.disabled)
            {
                carfix.Stun();
                manager.SetScoreMan(250);
            }


        }

    }

    /// <summary>
    /// A stun while already disabled is ignored, so the four-second timer is never restarted or
    /// stacked.
    /// </summary>
    public void Stun()
    {
        if(disabled)
        {
            return;
        }
        disabled = true;
        StartCoroutine(disableMovment());
    }

    private IEnumerator disableMovment()
    {
        anim.SetBool("isStunned", true);
        anim.SetTrigger("stun");

        yield return new WaitForSeconds(disabledTime);
        anim.SetBool("isStunned", false);
        disabled = false;
    }
}
