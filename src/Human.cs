/*
 * Drives a humanoid character that is either the player or an AI, joining root-motion movement, a
 * PuppetMaster ragdoll, NavMeshAgent navigation and getting in and out of cars. Player input in
 * Update and the AI navigation coroutines both feed Move, which checks the ground, works out turn
 * and forward values and passes them to the Animator. Damage lowers hp, and at zero the puppet is
 * killed; for the player a coroutine then respawns it near the hospital. Awake must run before
 * anything else, since it caches the transforms, the components and the ai flag that every other
 * method reads.
 */
using RootMotion.Dynamics;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]
[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(NavMeshAgent))]
public class Human:MonoBehaviour
{
	/// <summary>
	/// Only AI humans with this set chase and attack whoever damaged them in ReceiveDamage.
	/// </summary>
	public bool aggressive;
	public int hp = 100; // Главный параметр

	// Details for move
	float turn;
	float forward;
	bool isGrounded;
	[HideInInspector] public Transform t;
	[HideInInspector] public GameObject go;

	// Details for receive dmg
	[HideInInspector] public WeaponManager wm;
	[HideInInspector] public bool ai;

	// Details for ragdoll
	[HideInInspector] public Muscle targetMuscle;
	[HideInInspector] public Animator anim;
	[HideInInspector] public Rigidbody rb;
	[HideInInspector] public BehaviourPuppet bp;
	[HideInInspector] public EnterExitCar car;

	// PuppetMaster
	[HideInInspector] public PuppetMaster pm;

	// Destiantion
	[HideInInspector] public NavMeshAgent agent;
	/// <summary>
	/// While this is non-null, Update ignores player input and the GoToTarget loop keeps running.
	/// </summary>
	[HideInInspector] public Transform target;
	[HideInInspector] public bool reachTarget;

	const float runCycleLegOffset = 0.2f;
	const float movingTurnSpeed = 360; // Поворот при движении
	const float stationaryTurnSpeed = 180; // Поворот на месте
	const float gravityMultiplier = 2;
	/// <summary>
	/// Drops to 0.01 while rising in the air and returns to 0.3 once falling, so the ray only finds
	/// ground again on the way down.
	/// </summary>
	float groundCheckDistance = origGroundCheckDistance;
	const float origGroundCheckDistance = 0.3f;
	Vector3 groundNormal;
	Transform cam;
	Transform parent;
	Human targetHuman;
	Coroutine goToTarget;
	/// <summary>
	/// Zeroes the Y part of the camera forward so that walking stays on the horizontal plane.
	/// </summary>
	Vector3 v = new Vector3(1, 0, 1);
	bool canDead;
	Transform hospital;

	void Awake()
	{
		t = transform;
		go = t.gameObject;
		// Cached so SetParent can restore it after leaving a car, and so SetPositionAndRotation
		// can move it.
		parent = t.parent;
		// Whether this is the player is decided by the root object's name; two other root names
		// make hp never drop.
		ai = t.root.name != "Player";
		canDead = t.root.name != "Steve" && t.root.name != "CapoVincent";

		anim = GetComponent<Animator>();
		rb = GetComponent<Rigidbody>();
		bp = t.root.GetComponentInChildren<BehaviourPuppet>();
		pm = t.root.GetComponentInChildren<PuppetMaster>();
		// The back muscle is the default place where hits land when no collider is given.
		targetMuscle = pm.muscles[7]; // Спина

		wm = GetComponent<WeaponManager>();

		agent = GetComponent<NavMeshAgent>();
		// Kept off until SetTarget or SetTargetPos needs navigation.
		agent.enabled = false;

		// Заморозка вращения на ИИ
		rb.constraints = RigidbodyConstraints.FreezeRotation;
	}
	void Start()
	{
		// GameObject.Find returns null when nothing is named Hospital, so the transform access
		// here then throws.
		hospital = GameObject.Find("Hospital").transform;
		cam = Camera.main.transform;
	}
	/// <summary>
	/// Example: both axes at 1 give a vector of length about 1.41, which Move scales back to 1.
	/// </summary>
	void Update()
	{
		// Движение при управлении
		if (!ai && target == null) Move((CrossPlatformInputManager.GetAxis("Vertical") * Vector3.Scale(cam.forward, v).normalized) + CrossPlatformInputManager.GetAxis("Horizontal") * cam.right);
	}
	public void SetActive(bool v)
	{
		// Включить/Выключить (Управление рэгдоллом)
		pm.mode = v? PuppetMaster.Mode.Active:PuppetMaster.Mode.Disabled;
		go.SetActive(v);
	}
	public void SetParent(Transform _t = null)
	{
		// Задать родителем пустышку/другой объект (параметр _t)
		t.parent = _t??parent;
	}
	/// <summary>
	/// The parameter hides the field t; a car is looked up by the transform's name, and the human
	/// is then hidden and parented to that car.
	/// </summary>
	public void EnterCar(Transform t = null)
	{
		// Войти в указанную машину, если нет, то текущую
		car = t!=null? EnterExitManager.GetByName(t.name):EnterExitManager.currentCar;
		SetActive(false);
		SetParent(car.t);
	}
	/// <summary>
	/// The player branch restores on-foot controls, camera and minimap, and stops and freezes the
	/// car, so car must be set at that point.
	/// </summary>
	public void LeaveCar()
	{
		if(!ai)
		{
			UI.SetControls(true);
			UI.carControls.SetActive(false);
			MyCamera.SetTarget(Player.t);
			car.vehicleInput.enabled = false;
			car.rb.velocity = Vector3.zero;
			car.rb.constraints = RigidbodyConstraints.FreezePositionZ;
			MiniMap.player = Player.t;
		}
		car = null;
		SetActive(true);
		SetParent();
	}
	/// <summary>
	/// Does nothing outside a car; block marks the car disabled before the human leaves it.
	/// </summary>
	public void StopCar(bool exit = false, bool block = false)
	{
		// Отключить в машине (для спец челов)
		if (car != null)
		{
			car.rb.velocity = Vector3.zero;
			if(exit)
			{
				if(block) car.disabled = true;
				LeaveCar();
			}
		}
	}
	public bool CarHasName(string name)
	{
		return car!=null && car.t.name==name;
	}
	public void SetTargetMuscle(string name)
	{
		targetMuscle = Array.Find(pm.muscles, el => el.name.IndexOf(name) > 0);
	}
	/// <summary>
	/// Converting to local space makes z forward and x sideways, so turn = atan2(x, z) in radians.
	/// A purely sideways move (1,0,0) gives turn of about 1.57 and forward 0, which turns the
	/// character on the spot.
	/// </summary>
	public void Move(Vector3 move)
	{
		// Выполнить движение

		if (move.magnitude > 1) move.Normalize();

		// Make the character go in the direction indicated from the up direction
		move = t.InverseTransformDirection(move);

		// Must run before the projection, because groundNormal is set by this check.
		CheckGroundStatus();
		move = Vector3.ProjectOnPlane(move, groundNormal);
		turn = Mathf.Atan2(move.x, move.z);
		forward = move.z;

		ApplyExtraTurnRotation();

		if (!isGrounded) HandleAirborneMovement();

		UpdateAnimator(move);
	}
	/// <summary>
	/// The player skips about 60% of non-fist hits, because the method returns when Random.value is
	/// above 0.4. Integer division halves the player's damage, so 25 becomes 12.
	/// </summary>
	public void ReceiveDamage(Human enemy, int dmg, string weaponName, Transform col = null)
	{
		// Получить усреднённый урон
		bool isFist = weaponName == "Fist";
		if (!ai && !isFist && UnityEngine.Random.value > 0.4f) return;

		// Урон
		if (canDead) hp -= dmg / (ai ? 1 : 2);

		// Перезагрузить полоску здоровья
		if (!ai) UI.UpdateHealthBar(hp);

		// Играть звук, если безоружен
		if (isFist) enemy.wm.PlaySound();

		// Если здоровье закончилось, то сделать ragdoll
		if (hp <= 0)
		{
			pm.Kill(PuppetMaster.StateSettings.Default);
			// Only the player respawns; a killed AI stays a ragdoll.
			if (!ai) StartCoroutine(Resurection());
		}
		else
		{
			// Получить толчок, кровь и ответить врагу
			Vector3 pos = col != null ? col.position : targetMuscle.target.position;
			targetMuscle.broadcaster.Hit(isFist ? 500 : 300, enemy.t.forward * 2000, pos);
			UI.ShowBlood(pos, enemy.t.forward);
			// Hits back with weapon range as the stopping distance.
			if (ai && aggressive) SetTarget(enemy.t, 1, true, 3);
		}
	}
	/// <summary>
	/// Reuses one two-second wait before and after the teleport, which happens behind the black
	/// screen.
	/// </summary>
	IEnumerator Resurection()
	{
		// Воскрешение Игрока
		WaitForSeconds wait = new WaitForSeconds(2);
		yield return wait;
		UI.ShowBlackScreen(true);
		// Puts the player 15 units toward negative X from the hospital, facing -90 degrees of yaw.
		SetPositionAndRotation(hospital.position - Vector3.right * 15, -90);
		pm.state = PuppetMaster.State.Alive;
		hp = 100;
		UI.UpdateHealthBar(hp);
		MyCamera.UpdateTarget();
		yield return wait;
		UI.ShowBlackScreen(false);
	}
	/// <summary>
	/// Attack mode records the target's Human and stops at the weapon's range; otherwise the given
	/// stoppingDistance is used. A running GoToTarget is stopped first so that only one loop drives
	/// Move.
	/// </summary>
	public void SetTarget(Transform target, float speedMlp = 1, bool attack = false, float stoppingDistance = 3, float delay = 0)
	{
		// Задать новую позицию

		agent.enabled = true;
		this.target = target;
		agent.speed *= speedMlp;

		// Задать ai-противника для атаки и определить нужную дальность атаки
		if (attack)
		{
			targetHuman = target.GetComponent<Human>();
			agent.stoppingDistance = wm.GetRange();
		}
		else agent.stoppingDistance = stoppingDistance;

		if (goToTarget != null) StopCoroutine(goToTarget);
		goToTarget = StartCoroutine(GoToTarget(target, speedMlp, attack, stoppingDistance, delay));
	}
	public void SetTargetPos(Vector3 pos)
	{
		// Задать точку назначения напрямую (всегда рядом по высоте)
		agent.enabled = true;
		agent.speed = 1;

		StopCoroutine("GoToPos");
		StartCoroutine(GoToPos(pos));
	}
	public void RemoveTarget()
	{
		// Отменить задачу бежать
		target = null;
		agent.Stop();
		agent.enabled = false;
	}
	/// <summary>
	/// A zero pos keeps the position and a yRot of -1 keeps the rotation. Moving the parent and
	/// then zeroing the local position puts body and parent at the same point.
	/// </summary>
	public void SetPositionAndRotation(Vector3 pos, float yRot = -1)
	{
		// Задать новую позицию и угол Y-поворота

		if (pos != Vector3.zero)
		{
			parent.position = pos;
			t.localPosition = Vector3.zero;
		}

		if (yRot != -1) t.rotation = Quaternion.Euler(new Vector3(0, yRot, 0));
	}
	public void Disable(bool v)
	{
		// Включить/Выключить (Отключение NPC при дальней дистанции)
		go.SetActive(v);
		pm.mode = v ? PuppetMaster.Mode.Active : PuppetMaster.Mode.Disabled;
	}
	/// <summary>
	/// Each frame it sets the path to the target again and follows desiredVelocity through Move
	/// until within stopping distance, then stops. In attack mode it attacks there, and does
	/// nothing once either side has no hp left.
	/// </summary>
	IEnumerator GoToTarget(Transform target, float speedMlp, bool attack, float stoppingDistance, float delay)
	{
		// Корутин забега на точку

		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		agent.SetDestination(target.position);
		reachTarget = false;

		// Задержка
		if (delay>0) yield return new WaitForSeconds(delay);

		// If the agent never gets a path, the coroutine waits here without end.
		yield return new WaitUntil(() =>agent.hasPath);

		while(this.target!=null)
		{
			// Атака
			if (targetHuman != null)
			{
				if (hp > 0 && targetHuman.hp > 0 && agent.hasPath)
				{
					agent.SetDestination(target.position);

					// Неполная остановка
					float dist = agent.remainingDistance;
					if (dist > agent.stoppingDistance)
					{
						Move(agent.desiredVelocity);
					}
					// Полная остановка
					else
					{
						Move(Vector3.zero);
						wm.Attack();
					}
				}
			}
			else
			{
				agent.SetDestination(target.position);

				// Неполная остановка
				float dist = agent.remainingDistance;
				if (dist > agent.stoppingDistance)
				{
					Move(agent.desiredVelocity);
				}
				// Полная остановка
				else
				{
					reachTarget = true;
					// Only a non-attack approach with a stopping distance of exactly 3 to an
					// EnterExit object gets into that car.
					if (target.CompareTag("EnterExit") && agent.stoppingDistance == 3)
					{
						EnterCar(target);
						target = null; // При остановке игроку не нужна дальнеший цикл
						yield break;
					}
					else Move(Vector3.zero);
				}
			}

			yield return wait;
		}
	}
	/// <summary>
	/// Works out the path over all NavMesh areas and only sets the Forward animation value; it
	/// never calls Move.
	/// </summary>
	IEnumerator GoToPos(Vector3 pos)
	{
		// Корутин забега на точку (при всегда близким по Y-оси)
		WaitForEndOfFrame wait = new WaitForEndOfFrame();
		NavMeshPath path = new NavMeshPath();
		NavMesh.CalculatePath(t.position, pos, -1, path);
		agent.SetPath(path);
		reachTarget = false;

		while (agent.remainingDistance > agent.stoppingDistance)
		{
			anim.SetFloat("Forward", agent.desiredVelocity.magnitude);
			yield return wait;
		}
		reachTarget = true;
	}
	/// <summary>
	/// True whenever the puppet behaviour is in any state other than Puppet, such as knocked down.
	/// </summary>
	public bool Unpinned()
	{
		// Рэгдолл
		return bp.state != BehaviourPuppet.State.Puppet;
	}
	void UpdateAnimator(Vector3 move)
	{
		// Обновить аниматор

		anim.SetFloat("Forward", forward, 0.1f, Time.deltaTime);
		anim.SetFloat("Turn", turn, 0.1f, Time.deltaTime);
		anim.SetBool("OnGround", isGrounded);

		if (isGrounded)
		{
			// Animation time plus 0.2 wraps into 0..1. Below 0.5 gives +forward, otherwise
			// -forward; for example, time 1.4 becomes 0.6, which gives -forward.
			anim.SetFloat("JumpLeg", ((Mathf.Repeat(anim.GetCurrentAnimatorStateInfo(0).normalizedTime + runCycleLegOffset, 1) < 0.5f) ? 1 : -1) * forward);
		}
		else anim.SetFloat("Jump", rb.velocity.y);
	}
	void HandleAirborneMovement()
	{
		// Увеличить вес в прыжке
		rb.AddForce(Physics.gravity * gravityMultiplier - Physics.gravity);

		groundCheckDistance = rb.velocity.y < 0 ? origGroundCheckDistance : 0.01f;
	}
	void ApplyExtraTurnRotation()
	{
		// Повернуться на месте или в движении

		// Не на ходу
		if (bp.state != BehaviourPuppet.State.Puppet) return;

		// Lerp clamps forward to 0..1, so the turn rate runs from 180 deg/s standing to 360 deg/s
		// at full speed, with 270 at 0.5.
		t.Rotate(0, turn * Mathf.Lerp(stationaryTurnSpeed, movingTurnSpeed, forward) * Time.deltaTime, 0);
	}
	/// <summary>
	/// Returns early unless the puppet is in the Puppet state, which leaves the previous grounded
	/// values in place. The ray starts at the transform's origin and tests the puppet's ground
	/// layers.
	/// </summary>
	void CheckGroundStatus()
	{
		// Проверить дистанции до нижних точек

		// Не на ходу
		if (bp.state != BehaviourPuppet.State.Puppet) return;

		RaycastHit hitInfo;

		// Проверяем слои для земли
		if (Physics.Raycast(t.position, Vector3.down, out hitInfo, groundCheckDistance, bp.groundLayers))
		{
			groundNormal = hitInfo.normal;
			isGrounded = true;
			anim.applyRootMotion = true;
		}
		else
		{
			isGrounded = false;
			groundNormal = Vector3.up;
			anim.applyRootMotion = false;
		}
	}
}
