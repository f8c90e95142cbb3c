using UnityEngine;
using UnityEngine.Events;

//控制player移动，转向的脚本，
[RequireComponent(typeof(CharacterController))]
[RequireComponent(typeof(Animator))]
public class Player_MovementCC2 : MonoBehaviour
{
    /// <summary>
    /// Fixed force given per contact to non-kinematic rigidbodies the controller walks into,
    /// regardless of walking speed.
    /// </summary>
    public float coliForce;


	public float gravityAcc = 10f;
	public float maxFallingSpeed = 40f;

	public float jumpPower = 12f;

	public float moveSpeed = 1f;
	public float aimingMoveSpeedMulti = .67f;

	// how fast does the character turn toward the direction it's moving
	public float turnSpeedMoving = 360f;

	// how fast does the character keep rotating when not moving
	public float turnSpeedStationary = 180f;


	public float animSpeedMulti = 1f;

	[HideInInspector]
	public Vector3 currentVelocity;

	private Animator animator;
	private CharacterController cc;

	private float turnAmount;
	private float forwardAmount;

	private bool isAiming;



	#region Main Methods 

	// Use this for initialization
	void Start()
	{
		animator = GetComponent<Animator>();
		cc=GetComponent<CharacterController>();

		
		isAiming=false;

		currentVelocity = Vector3.zero;

	}


	void OnControllerColliderHit(ControllerColliderHit hit)
    {
		//推动刚体
		var hitLayer= hit.gameObject.layer;
		// Enemy projectiles are never pushed by the player.
		if(hitLayer== LayerMask.NameToLayer("Enemy Projectile"))
		{
			return;
		}

		Rigidbody body = hit.collider.attachedRigidbody;
        // no rigidbody
        if (body == null || body.isKinematic)
            return;

        // Calculate push direction from move direction,
        // we only push objects to the sides never up and down
        Vector3 pushDir = new Vector3(hit.moveDirection.x, 0, hit.moveDirection.z).normalized;

        // Apply the push
        var v = Vector3.Project(currentVelocity, pushDir).magnitude;
        body.AddForce(pushDir * coliForce);
      
      
    }

	void FixedUpdate()
	{
		// Time.deltaTime inside FixedUpdate is the fixed step.
		cc.Move(currentVelocity*Time.deltaTime);
	

		// Only the vertical speed carries over between steps, so horizontal motion must be set
		// again through Move.
		currentVelocity = Vector3.up * currentVelocity.y;

	}




	/// <summary>移动主函数
	/// </summary>
	public void Move(Vector3 move, bool crouch, bool jump,Vector3 aimDirect)
	{
	

		//调整移动矢量长度，最大为1
		if (move.magnitude > 1f) move.Normalize();
		
		// The previous y is kept so gravity accumulates across calls.
		currentVelocity=new Vector3(move.x * moveSpeed, currentVelocity.y,move.z*moveSpeed);

		// convert the world relative moveInput vector into a local-relative
		// turn amount and forward amount required to head in the desired
		// direction
		
		
		//模型空间下的移动

		//world-direction->local-direction
		move = transform.InverseTransformDirection(move);



		forwardAmount = move.z;
		
		// Same aiming rule as PlayerMovement2: a length of 1 or less means aiming, and aiming
		// scales speed by aimingMoveSpeedMulti.
		if(aimDirect.magnitude<=1f){
			//本地空间下的瞄准方向
			aimDirect = transform.InverseTransformDirection(aimDirect);

			turnAmount=Mathf.Atan2(aimDirect.x,aimDirect.z);

			currentVelocity.x*=aimingMoveSpeedMulti;
			currentVelocity.z*=aimingMoveSpeedMulti;
	
			isAiming=true;
		}
		else
		{
			//根据具体移动向量的空间方向计算转向量
			turnAmount = Mathf.Atan2(move.x, move.z);

			// Sprinting applies only when not aiming; moveSpeed 1 becomes 1.5.
			if (Input.GetKey(KeyCode.LeftShift))
			{
				currentVelocity.x *= 1.5f;
				currentVelocity.z *= 1.5f;
			}
		}



		// Gravity runs before Jump, so a grounded jump starts from -0.05 + jumpPower. With
		// jumpPower 12 that is 11.95.
		Gravity();




		if (cc.isGrounded)
		{
			//地面移动的状态处理
			Jump(crouch, jump);
		}


		TurnRotation();

	
		UpdateAnimator(move);


	}

	#endregion


	#region Movement Helpers


	void UpdateAnimator(Vector3 move)
	{

		// update the animator parameters
		animator.SetBool("IsAiming", isAiming);

		Vector2 temp=new Vector2(currentVelocity.x,currentVelocity.z);
		animator.SetFloat("Speed", temp.magnitude, 0.1f, Time.deltaTime);

		if(isAiming)
		{
			isAiming=false;
		}


		if (cc.isGrounded && move.magnitude > 0)
		{
			animator.speed = animSpeedMulti;
		}
		else
		{
			// don't use that while airborne
			animator.speed = 1;
		}

	}

	/// <summary>
    /// 控制Y轴速度分量
    /// </summary>
    /// <param name="crouch"></param>
    /// <param name="jump"></param>
    void Jump(bool crouch, bool jump)
	{
		if (jump)
		{
			currentVelocity.y += jumpPower;

		}


	}


    /// <summary>
    /// Runs once per Move call and is scaled by that frame's deltaTime. Falling speed is capped at
    /// maxFallingSpeed, 40 by default.
    /// </summary>
    void Gravity()
    {
		// we preserve the existing y part of the current velocity.
		float v = currentVelocity.y;

		if (v > - maxFallingSpeed)
		{
			v -= gravityAcc * Time.deltaTime;
		}
		
		if (v< - maxFallingSpeed)
		{
			v = - maxFallingSpeed;
		}

		// Check if we are grounded

		if (cc.isGrounded)
		{
			
			// A small downward push while grounded keeps the CharacterController touching the
			// floor, so isGrounded stays true the next frame.
			v = -.05f;
		}


		
		currentVelocity.y = v;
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
			

			transform.Rotate(0,turnAmount * turnSpeed* Time.deltaTime,0);


	}

	#endregion







}
