using UnityEngine;

[RequireComponent (typeof (CharacterController))]
public class SimpleControls : MonoBehaviour
{
	//Editable Variables
	
	public float StrafeSpeed = 10;
	public float WalkSpeed = 10;
	public int jumps;
	public bool superJumping;
	public bool jetPack;
	public float jetPackFuel;
	public bool airControl;
	public float playerTimeScale=1f;
	public AudioClip stepsSound;
	public AudioClip landSound;
	public AudioClip jumpSound;
	public AudioClip windSound;
	AudioSource myAudioSource;
	AudioSource myAudioSourceLand;
	AudioSource myAudioSourceWind;
	
	public float speedModifier = 1f;
	public float landWeaponBobHeight=1.5f;
	public bool fallDamage;
	public float playerTime;
	
	public Vector3 direction=new Vector3();
	Vector3 localDirection=new Vector3();
	Vector3 jumpDirection=new Vector3();
	Vector3 airDirection=new Vector3();
	Vector3 velocity;
	public bool falling;
	float fallingStartPoint;
	public bool grounded;
	WeaponBobbing weaponBobbing;
	
	//Private
	public int airJumps;
	float inputX;
	float inputY;
	
	//Leaping
	bool pendingLeap;
	Vector3 leapDirection;
	
	//Blinking
	public bool blinking;
	public PlayerAbility blink;
	bool executeBlink;
	
	public delegate void ControlsEvent();
	public delegate void MovementEvent(Vector3 direction);
	public event ControlsEvent OnJump;
	public MovementEvent Walk;
	
	
	
	void Start(){
		jetPackFuel=jetPackMaxFuel;
		weaponBobbing=gameObject.GetComponent<WeaponBobbing>();
		
		
		myAudioSource=gameObject.AddComponent<AudioSource>();
		myAudioSourceWind=gameObject.AddComponent<AudioSource>();
		
		myAudioSourceWind.clip=windSound;
		myAudioSourceWind.loop=true;
		myAudioSourceWind.volume=0;
		myAudioSourceWind.Play();
		myAudioSourceLand=gameObject.AddComponent<AudioSource>();
		myAudioSourceLand.dopplerLevel=0;
		myAudioSource.clip=stepsSound;
		myAudioSource.loop=true;
		myAudioSource.dopplerLevel=0;
		
		controller=GetComponent<CharacterController>();
		
	}
	
	//Access the character's movement
	public void ResetDirection()
	{ direction = Vector3.zero;}
	
	public float jumpHeight = 25;
	public float jumpSpeed = 25;
	public float flySpeed = 20;
	public float airSpeed = 5;
	
	public float jetPackModifier = 1.1f;
	
	public bool isWalking;
	public bool isMoving;
	
	public float gravity = 10;
	
	public bool limitDiagonalSpeed = true;
	public float antiBump = 0.75f;
	public float jetPackMaxFuel= 3;
	float currentSpeed;
	private CharacterController controller;
	
	
	//Prepare to use leaping pills
	public void Leap(Vector3 dir)
	{
		leapDirection=dir;
		pendingLeap=true;
		
	}
	
	//Use flying pills to fly without a 30graden angle
	public void Fly(Vector3 dir)
	{
		direction=dir;
		direction.y-= gravity *playerTime;
		
		var flags=controller.Move(direction * playerTime);
		
		
		grounded= (flags & CollisionFlags.Below) != 0;
		
	}
	Vector3 Sphericize(Vector3 dir)
	{
		var x = Mathf.Abs(dir.x);
		var y = Mathf.Abs(dir.y);
		var z = Mathf.Abs(dir.z);

		var m = Mathf.Max(x, Mathf.Max(y, z));

		return dir.normalized * m;
	}
	
	//Execute blink if plopped 
	public void Blink()
	{ 
		if(grounded) executeBlink=true; 
	}
	
	void Update () {

		//Get the move values from keyboard or joystick
		var moveHorizontally = InputHandler.GetAxisRawInGame("Horizontal");
		var moveVertically = InputHandler.GetAxisRawInGame("Vertical");

		// 0.7071 is about 1/√2, so pressing two axes at once gives length 1 instead of about 1.41.
		var diagonalFactor = (moveHorizontally != 0f && moveVertically != 0f && limitDiagonalSpeed) ? 0.7071f : 1f;

		moveHorizontally *= diagonalFactor;
		moveVertically *= diagonalFactor;
		
		//Make the movement not completely instant, but less jerky
		inputX+=(moveHorizontally- inputX)*0.3f;
		inputY+=(moveVertically-inputY)*0.3f;
		
		// Scaled delta lets the player move slower or faster than the rest of the scene.
		playerTime=Time.deltaTime*playerTimeScale;
		
		
		if (grounded)
		{
			//Player just landed back on the ground
			if (falling)
				{ 	falling = false;
					
					if(weaponBobbing){ //Just to make sure it's not null, which it would be during cut scenes
					//If you fall down, your weapons go down, too
					if(transform.position.y<fallingStartPoint-landWeaponBobHeight){
							weaponBobbing.Land();
						
						myAudioSourceLand.pitch=Random.Range(0.9f,1.1f);
						
						myAudioSourceLand.PlayOneShot(landSound, AudioListener.volume);
					}
					}
				}
			
			
			direction.x = inputX * StrafeSpeed *speedModifier;
			direction.z = inputY * WalkSpeed *speedModifier;
			
			localDirection=direction;
			
			// A constant downward push keeps the controller pressed onto slopes and steps so
			// grounded stays true.
			direction.y = -WalkSpeed* antiBump;
			
			//Turn the direction from local into world orientation
			direction = transform.TransformDirection(direction);
			
			//If we are on the ground, we can not jump more than once
			jumps=0;
			
			//If we have full fuel, we can jetPack again when jumping
			jetPackFuel=jetPackMaxFuel;
			
			//Should we use our ability for ELitE players?
			if (executeBlink)
			{
				blink.Execute();
				executeBlink=false;
			}
			//Or should we jump
			else if (InputHandler.GetButtonDownInGame("Jump"))
			{
				
				if(OnJump!=null) OnJump();
				
				if(weaponBobbing) weaponBobbing.Jump();
				
				myAudioSourceLand.pitch=Random.Range(0.9f,1.1f);
				
				myAudioSourceLand.PlayOneShot(jumpSound, AudioListener.volume);
				
				
				
				jumpDirection.x = inputX * jumpSpeed * speedModifier;
				jumpDirection.z = inputY * jumpSpeed * speedModifier;
				
				jumpDirection.y = jumpHeight;
				
				
				jumpDirection=transform.TransformDirection(jumpDirection);
				
				// combine series of jumps/leaps
				direction=jumpDirection;
				
				jumps=1;
				
				
			}
			
			//If we had a pending leap, execute it now!
			if(pendingLeap)
			{
				pendingLeap=false;
				direction=leapDirection;
				jumpDirection=leapDirection;
				
			}
		}
		//Maybe we want to jump again to get extra height?
		else if (InputHandler.GetButtonInGame("Jump") && jetPack && jetPackFuel>0)
		{
		airDirection.x = inputX * airSpeed * speedModifier;
		airDirection.z = inputY * airSpeed * speedModifier;

		jumpDirection.x = inputX * jumpSpeed * speedModifier * jetPackModifier;
		jumpDirection.z = inputY * jumpSpeed * speedModifier * jetPackModifier;
		jumpDirection.y = flySpeed;

            jumpDirection = transform.TransformDirection(jumpDirection+airDirection);
		
		direction=jumpDirection;
		
		
			
		jetPackFuel-=playerTime;
		}
		
		//Extra jumps are good, e.g. for mafia
		else if (airJumps>0 && jumps-1<airJumps && InputHandler.GetButtonDownInGame("Jump"))
		{
			if(OnJump!=null) OnJump();
			
			jumpDirection.x = inputX * jumpSpeed * speedModifier *1.5f;
			jumpDirection.z = inputY * jumpSpeed * speedModifier *1.5f;
			
			jumpDirection.y = jumpHeight*1.5f;
			
			
			jumpDirection=transform.TransformDirection(jumpDirection);
			
			// combine series of jumps/leaps
			direction=jumpDirection;
			
			
			jumps++;
			
		}
		//Still some leapling left?
		else if (pendingLeap)
		{
			
			if(OnJump!=null) OnJump();
			
			pendingLeap=false;
			jumpDirection=leapDirection;
			direction=leapDirection;
			
		}
		
		//We are in a jump, no one can help us now...
		else
		{	
			if(controller.velocity.y<0f){
				if(!falling){
					falling=true;
					fallingStartPoint=transform.position.y;
				}
			}
			else{
				falling=false;
			}
			

			airDirection.x = inputX * jumpSpeed * speedModifier;
			airDirection.z = inputY * jumpSpeed * speedModifier;
			
			airDirection = transform.TransformDirection(airDirection);
			
			//If player likes air control, apply it
			if(airControl)
			{direction.x=airDirection.x; direction.z= airDirection.z; } 
			//Else, half-air-control (not added to jump direction)
			else 
			{direction.x=jumpDirection.x; direction.z=jumpDirection.z;}
		}
		

		
		//If we hit our head, we start falling
		
		if(controller.collisionFlags == CollisionFlags.Above && !jetPack)
		{ direction.y = -2f;}
		
		
		direction.y -= gravity * playerTime;
		
		
		//Move the controller and get the flags to see if we're going to stop
		var flags=controller.Move(direction * playerTime);
		
		
		grounded= (flags & CollisionFlags.Below) != 0;
		
		
		
		//Show weapon motion
		velocity=controller.velocity;
		
	
		
		if(velocity.magnitude>30 && !grounded){
		myAudioSourceWind.volume=AudioListener.volume;
		} else {
		myAudioSourceWind.volume=0;	
		}
		
		// Operator precedence makes vertical speed above 5 count as moving even in the air.
		if(controller.isGrounded && (Mathf.Abs(velocity.z)>WalkSpeed*.5f || Mathf.Abs (velocity.x)>WalkSpeed*.5f) || Mathf.Abs (velocity.y)>5f)
		{isMoving=true;}
		else {isMoving=false;}
		
		
	
		if(controller.isGrounded )
		{
			if(Mathf.Abs(velocity.z)>WalkSpeed*.5f || Mathf.Abs (velocity.x)>WalkSpeed*.5f)
			{
				
					isWalking=true;
					
					if(Walk!=null) Walk(localDirection);
					
					if(weaponBobbing) weaponBobbing.StartWalk();
					
					if(!myAudioSource.isPlaying)myAudioSource.Play();
					
					myAudioSource.pitch=Random.Range(0.9f,1.1f);
					
			} else {
				
					isWalking=false;
					
					if(weaponBobbing) weaponBobbing.StopWalk();
					
					myAudioSource.Stop();
				
			}
		} else {
			
			isWalking=false;
			
			if(weaponBobbing) weaponBobbing.StopWalk();
			myAudioSource.Stop();
		}
	}
	
	
	
	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Tar")) {speedModifier=0.3f;}
	}
	
	void OnTriggerStay(Collider other)
	{
		
		// Re-applies the slow every fifth frame in case another effect reset speedModifier while
		// inside tar.
		if(Time.frameCount%5==0)
			if(other.CompareTag("Tar")) {
				speedModifier=0.3f;
		}
		
	}
	
	void OnTriggerExit(Collider other)
	{
		if(other.CompareTag("Tar")) {speedModifier=1f;}
	}
	
}
