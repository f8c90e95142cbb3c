/*
 * Drives a Rigidbody character from input passed to Move each frame. Move sets horizontal velocity
 * in currentVelocity, turns the body toward the aim or move direction, adds jump speed when
 * grounded, and updates Animator parameters. FixedUpdate writes the vertical speed into the
 * Rigidbody, moves it by currentVelocity, refreshes the ground check and clears currentVelocity.
 * Move must therefore be called again before the next physics step, or horizontal motion stops.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(Animator))]
public class PlayerMovement2 : MonoBehaviour
{
    /// <summary>
    /// Radius and offset of the sphere around transform.position that CheckGroundStatus uses as the
    /// ground probe.
    /// </summary>
    public float overlapRadius;
    public Vector3 overlapOffset;
    [HideInInspector]
    public Vector3 currentVelocity;

    private Animator animator;
    private Rigidbody rb;

    // how fast does the character turn toward the direction it's moving
    public float turnSpeedMoving = 360f;

    // how fast does the character keep rotating when not moving
    public float turnSpeedStationary = 180f;



    public float jumpPower = 12f;

    public float moveSpeed = 1f;
    private float turnAmount;
    private float forwardAmount;
    private bool isGrounded;
    /// <summary>
    /// Set by Jump so that the next FixedUpdate keeps the added jump speed instead of reading the
    /// Rigidbody's vertical speed.
    /// </summary>
    private bool jumped;

    private bool isAiming;


	public float animSpeedMulti=1f;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();

        isGrounded = false;
        jumped = false;

        isAiming=false;

         currentVelocity=Vector3.zero;
    }

    void FixedUpdate()
    {
        #region update physics engine
        // Normally the Rigidbody's own vertical speed, including gravity, is kept. On the step
        // after a jump, the jumpPower stored by Jump is used instead, and then the flag clears.
        if(!jumped)currentVelocity.y= rb.velocity.y;
        else
        {
            jumped = false;
        }
        rb.velocity = new Vector3(rb.velocity.x, currentVelocity.y, rb.velocity.z); // the body carries the vertical speed
		// Vertical speed is zeroed so that MovePosition shifts only horizontally; vertical motion
		// comes from the Rigidbody velocity set above.
		currentVelocity.y=0;
        Debug.Log(currentVelocity + transform.position);
        rb.MovePosition(currentVelocity * Time.deltaTime + transform.position);
        #endregion

        CheckGroundStatus();
        #region calculate Next Move Variables
        currentVelocity = Vector3.zero;
        #endregion

    }

	void  CheckGroundStatus()    
	{    
	    Collider[] colliders = Physics.OverlapSphere(transform.position + overlapOffset, overlapRadius); //获取一定范围内的所有碰撞器

	    // More than one collider counts as grounded, because the player's own collider is expected
	    // to be inside the sphere.
	    if (colliders.Length > 1) { //如果结果大于1，则代表着获取到了非Player自碰撞器的碰撞器
	        isGrounded = true;

	    }
	    else
	    {
	        isGrounded = false;
	    }    
	}   
    public void Move(Vector3 move, bool crouch, bool jump,Vector3 aimDirect)
    {
        //调整移动矢量长度，最大为1
        if (move.magnitude > 1f) move.Normalize();
        // Example: move (3,0,4) is normalised to (0.6,0,0.8), and with moveSpeed 1 the velocity
        // becomes (0.6, y, 0.8).
        currentVelocity =new Vector3(move.x * moveSpeed, currentVelocity.y,move.z*moveSpeed);

        move = transform.InverseTransformDirection(move);
        //根据具体移动向量的空间方向计算转向量

        forwardAmount = move.z;
        
        // An aim vector of length at most 1 means aiming: the body faces it and speed drops to
        // 33%, so (0.6,0.8) becomes (0.198,0.264). A longer vector means not aiming: the body
        // faces the move direction, and LeftShift multiplies speed by 1.5.
        if(aimDirect.magnitude<=1f){
            //本地空间下的瞄准方向
            aimDirect = transform.InverseTransformDirection(aimDirect);

            turnAmount=Mathf.Atan2(aimDirect.x,aimDirect.z);

            currentVelocity.x *= 0.33f;
			currentVelocity.z *= 0.33f;
            isAiming=true;
        }
        else
        {
             turnAmount = Mathf.Atan2(move.x, move.z);
            if (Input.GetKey(KeyCode.LeftShift))
            {
				currentVelocity.x*= 1.5f;
				currentVelocity.z*= 1.5f;
            }
        }

       
        // Turns by turnAmount, in radians from Atan2, times a rate lerped from turnSpeedStationary
        // to turnSpeedMoving by forwardAmount clamped to 0..1. With the defaults and forwardAmount
        // 0.5 the rate is 270; a turnAmount of 1.57 at deltaTime 0.02 turns about 8.5 degrees.
        TurnRotation();

        // Jumping is allowed only when the previous FixedUpdate's ground check found contact.
        if (isGrounded)
        {
            Jump(crouch, jump);
        }
      
        UpdateAnimator(move);


    }


    void UpdateAnimator(Vector3 move)
	{

	
		animator.SetBool("IsAiming",isAiming);

		Vector2 temp=new Vector2(currentVelocity.x,currentVelocity.z);
		animator.SetFloat("Speed", temp.magnitude, 0.1f, Time.deltaTime);

		// Cleared after the animator reads it, so every Move call must report aiming again.
		if(isAiming)
		{
			isAiming=false;
		}


		// animSpeedMulti applies only while grounded and moving.
		if (isGrounded && move.magnitude > 0)
		{
			animator.speed = animSpeedMulti;
		}
		else
		{
			// don't use that while airborne
			animator.speed = 1;
		}

	}

  
    void Jump(bool crouch, bool jump)
    {
        if (jump)
        {

            Debug.Log("Jump!");
            // currentVelocity.y is 0 after FixedUpdate, so with jumpPower 12 the next physics step
            // sets an upward speed of exactly 12.
            currentVelocity.y +=  jumpPower;

            jumped=true;
        }


    }



    /// <summary>
    /// 水平面转向
    /// </summary>
    void TurnRotation()
    {
        // how fast to turn the character depends on whether they're moving

        //根据前方速度，决定转向速度
        float turnSpeed = Mathf.Lerp(turnSpeedStationary, turnSpeedMoving, forwardAmount);

        // turn the character based on the direction the physics system has determined

        transform.Rotate(0, turnAmount * turnSpeed * Time.deltaTime, 0);

    }
}
