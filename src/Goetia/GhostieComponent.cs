/*
 * Moves the player ghost toward the mouse cursor, either in a straight line or along A* paths from
 * a Seeker, and carries any possessed object with it. FixedUpdate runs Move while the ghost is
 * enabled; Move follows the cursor when dir is 0 and otherwise drives the ghost out of the room
 * through LeaveScene. When disabled, or idle at its target, the ghost bobs up and down in
 * wandering. Each step goes through ComputeNewPosition, which averages it with the previous four
 * to smooth turns, and then ApplyNewPosition. canIStartPath allows only one path request at a time
 * and is cleared again in OnPathComplete.
 */
using System;
using UnityEngine;
using Pathfinding;


namespace Goetia
{
	public class GhostieComponent : MonoBehaviour
	{
		public const string ENIGMA_NAME_VISION = "01_09_remise_E01-S-";
		public const string ENIGMA_NAME_STRONGSOUL = "02_17_CAVERNE-VEGETALE_E01-S-";
		public const string ENIGMA_NAME_PASSER = "03_17_CAVE_MAISON_E02-S-";

		#region Attributs
		/// <summary> Distance minimale pour effectuer le déplacement</summary>
		public float distArret = 0.2f;
		/// <summary> Temps que va mettre le personnage pour atteindre sa cible</summary>
		public float dureeDeplacement;
		/// <summary> Indicateur d'activation du pathfinding</summary>
		public bool Astar = true;
		/// <summary>
		/// A waypoint counts as reached once the ghost is closer than this, and the index advances.
		/// LeaveScene also uses this distance.
		/// </summary>
		public float nextWaypointDistance = 3;
		/// <summary> Démarrer le déplacement en double clic</summary>
		public bool doubleClickMovement = true;
		/// <summary> Desactiver le GhostieBehaviour</summary>
		public bool disabled;
		//enigme
		public bool strongSoul;
		public bool vision;
		public bool passer;
		//enigme

		public bool disableWandering;

		public bool isTargetLocked;
		public bool blockTranslate;
		#endregion

		#region Attributs privé
		//pathfinding
		Seeker seeker;
		Path path;
		int currentWaypoint = 0;
		/// <summary>
		/// Depth given to lastMove and to flattened targets, so distances ignore the cursor's world
		/// z.
		/// </summary>
		private float defaultZposition = -4;
		Vector3 target;
		Vector3 lastMove;

		/// <summary>
		/// Signed vertical offset built up by wandering. The bob reverses once the offset passes
		/// ±wanderingValue.
		/// </summary>
		float distWandering = 0;
		/// <summary>
		/// True while travelling, and cleared on arrival within distArret. While it is set,
		/// movement continues even if the cursor has moved less than distArret.
		/// </summary>
		bool enMouv;

		// pour le ghost pour rester à la bonne echelle
		float particleInitStartSpeed;
		float particleInitStartSize;

		float wanderingValue;
		/// <summary>
		/// Bob amplitudes: a smaller one while an object is carried, a larger one for the ghost
		/// alone.
		/// </summary>
		public static float WANDERING_WITH_OBJECT_VALUE = 0.05f;
		public static float WANDERING_VALUE = 0.15f;
		private bool wanderingUp = true;

		//Effet de ralentissement en entrée et sortie de changement de salle
		Vector3 directionTMO;
		Vector3 directionTMTw;
		Vector3 directionTMTh;
		/// <summary>
		/// Oldest of the four stored smoothed steps. PlayerMovement reads a zero value here as the
		/// sign that the smoothed motion has fully stopped.
		/// </summary>
		Vector3 directionTMF;

		/// <summary>
		/// 0 means normal cursor following. 1 to 4 leave the room right, left, up or down, and 5
		/// shrinks the ghost in place.
		/// </summary>
		int dir = 0;
		int rotationDir = 1;
		/// <summary>
		/// Accumulated time since the last path request, used to limit how often paths are
		/// requested in A* mode.
		/// </summary>
		private float timer = 0f;

		private bool canIStartPath = true;
		/// <summary>
		/// Vertical distance per wandering call. Awake replaces this value with 0.0015.
		/// </summary>
		private float valWandering = 0.0025f;
		private SpriteRenderer playerSprite;
		private PossessorComponent possessor;
		#endregion

		#region Getter/Setter
		public Vector3 LastMove {
			set { lastMove = value; }
			get { return lastMove; }
		}
		public Vector3 Target {
			set { target = value; }
			get { return target; }
		}
		public int Dir {
			set { dir = value; }
		}
		#endregion

		#region Calcul target
		public void Awake()
		{
			distWandering = 0;
			valWandering = 0.0015f;
			// Needs a "_controller" object with LevelInfo. The original particle size and speed
			// are kept so that resizeGhost scales from them rather than compounding on an earlier
			// scale.
			float echelle=GameObject.Find("_controller").GetComponent<LevelInfo>().echelleGhost;
			transform.localScale = new Vector3(echelle,echelle,echelle);
			this.particleInitStartSize = this.GetComponent<ParticleSystem>().startSize;
			this.GetComponent<ParticleSystem>().startSize = this.particleInitStartSize * echelle;
			this.particleInitStartSpeed = this.GetComponent<ParticleSystem>().startSpeed;
			this.GetComponent<ParticleSystem>().startSpeed = this.particleInitStartSpeed * echelle;
			disableWandering = false;

			this.disabled = false;
		}

		Vector3 GetTarget()
		{
			return Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		public void resetTarget(){
			target = GetTarget();
			// Also restores the stop distance to its default of 0.2.
			distArret = 0.2f;
		}
		public void resizeGhost(float echelle){
			transform.localScale = new Vector3(echelle,echelle,echelle);
			this.GetComponent<ParticleSystem>().startSize = this.particleInitStartSize * echelle;
			this.GetComponent<ParticleSystem>().startSpeed = this.particleInitStartSpeed * echelle;
		}
		#endregion
#region Start et FixUpdate

		void Start()
		{
			distWandering = 0;
			seeker = this.gameObject.GetComponent<Seeker>();

			// A locked target is kept; otherwise the target is the cursor.
			if (!isTargetLocked) {
				resetTarget();
			}
			//Start a new path to the targetPosition, return the result to the OnPathComplete function
			if (canIStartPath) {
				canIStartPath = false;
				seeker.StartPath(this.gameObject.transform.position, target, OnPathComplete);
			}
			currentWaypoint = 0;
			// lastMove starts at the cursor, so the first tick sees no cursor motion; enMouv being
			// true makes the ghost move anyway.
			lastMove = GetTarget();
			lastMove = new Vector3(lastMove.x, lastMove.y, defaultZposition);

			enMouv = true;

			// Requires an object tagged "PlayerSprite" with a SpriteRenderer under it.
			playerSprite = GameObject.FindGameObjectWithTag("PlayerSprite").GetComponentInChildren<SpriteRenderer>();
			possessor = GetComponent<PossessorComponent>();
		}

		void FixedUpdate()
		{
			if (!disabled) {
				Move();
			}
			else {
				// While disabled, it keeps requesting paths, resets lastMove to the cursor and
				// sets enMouv, so the ghost moves at once from a current path when it is enabled
				// again.
				if (canIStartPath) {
					canIStartPath = false;
					seeker.StartPath(this.gameObject.transform.position, target, OnPathComplete);
				}
				currentWaypoint = 0;
				lastMove = GetTarget();
				lastMove = new Vector3(lastMove.x, lastMove.y, defaultZposition);

				enMouv = true;

				if (!disableWandering) {
					wandering();
				}
			}
		}
#endregion
/// <summary>
/// Straight-line move toward the target with no A*, whatever Astar is set to. It uses the same
/// start gate and arrival test as PlayerMovement.
/// </summary>
public void ForceMovementToTarget(){
		Vector3 pos = this.gameObject.transform.position;
		
		if (!isTargetLocked) {
			resetTarget();
		}

		Vector3 targetV = target;
		targetV = new Vector3(targetV.x, targetV.y, defaultZposition);
		
		Vector3 mouv = targetV - lastMove;
		// Motion starts only when the cursor has moved more than distArret since lastMove, or
		// continues when already moving. Example: with distArret 0.2, a 0.1 cursor nudge while
		// idle is ignored.
		if (mouv.magnitude > distArret || enMouv) {
			enMouv = true;
			lastMove = targetV;

			mouv = targetV - pos;

			float distance = 0.0f;
			distance = mouv.magnitude;

			if (distance < distArret) {
				enMouv = false;
				if (UnityEngine.Random.Range(0, 1) == 1) {
					rotationDir *= -1;
				}
				mouv.Normalize();
			}
			else {
				Vector3 newPosition = ComputeNewPosition(mouv,distance);
				ApplyNewPosition(newPosition);
			}

		}
}
		public void OnPathComplete(Path p)
		{
			// The flag is cleared even on error so a new request can be sent. On error the
			// previous path is kept.
			canIStartPath = true;
			if (!p.error)
			{
				path = p;
				currentWaypoint = 0;
			}

		}


		/// <summary>
		/// Bobs vertically by valWandering per call. When a possessed object is held and free to
		/// move, only that object moves, with amplitude 0.05; otherwise the ghost moves, with
		/// amplitude 0.15. Example: with 0.0015 per call and amplitude 0.15, about 100 calls go up
		/// from rest, then about 200 go down before it turns again.
		/// </summary>
		public void wandering()
		{
			if (wanderingUp) {
				distWandering += valWandering;
				if(possessor.Possessed != null &&!possessor.Possessed.animPossess && !blockTranslate)
				{
					possessor.Possessed.transform.Translate(0, valWandering, 0);
					if(wanderingValue != WANDERING_WITH_OBJECT_VALUE)
					{
						wanderingValue = WANDERING_WITH_OBJECT_VALUE;
					}
				}
				else
				{
					this.gameObject.transform.Translate(0, valWandering, 0);
					if(wanderingValue != WANDERING_VALUE)
					{
						wanderingValue = WANDERING_VALUE;
					}
				}

				if (distWandering > wanderingValue) {
					wanderingUp = false;
				}

			}
			else {
				if(possessor.Possessed != null &&!possessor.Possessed.animPossess && !blockTranslate)
				{
					possessor.Possessed.transform.Translate(0, -valWandering, 0);
					if (wanderingValue != WANDERING_WITH_OBJECT_VALUE)
					{
						wanderingValue = WANDERING_WITH_OBJECT_VALUE;
					}
				}
				else
				{
					this.gameObject.transform.Translate(0, -valWandering, 0);
					if(wanderingValue != WANDERING_VALUE)
					{
						wanderingValue = WANDERING_VALUE;
					}
				}
				distWandering -= valWandering;
				if (distWandering < -wanderingValue) {
					wanderingUp = true;
				}
			}
		}

		public void disableSprite()
		{
			playerSprite.enabled = false;
		}

		public void enableSprite()
		{
			playerSprite.enabled = true;
		}

		private void PlayerMovement()
		{
			Vector3 pos = this.gameObject.transform.position;
			
			if (!isTargetLocked) {
				resetTarget();
			}

			Vector3 targetV = target;
			// The target is flattened to the fixed depth so that distances are measured in the
			// plane.
			targetV.z = defaultZposition;

			Vector3 mouv = targetV - lastMove;
			if (mouv.magnitude > distArret || enMouv) {
				enMouv = true;
				lastMove = targetV;

				mouv = targetV - pos;

				float distance = 0.0f;
				distance = mouv.magnitude;

				// Within stop distance: movement ends and the next ticks fall through to the
				// smoothing drain and then to wandering.
				if(distance < distArret){
					enMouv = false;
					if (UnityEngine.Random.Range(0, 1) == 1) {
						rotationDir *= -1;
					}
				}
				else {
					Vector3 newPosition;
					if(Astar)
					{
						// Repaths at most every 0.025 s of accumulated time, and only once the
						// previous request has returned. The timer advances with or without a
						// path, so a failed request is tried again.
						if (timer > 0.025 && distance > distArret && canIStartPath) {
							timer = 0;
							canIStartPath = false;
							if (this.gameObject.transform.position != target) {
								seeker.StartPath(this.gameObject.transform.position, targetV, OnPathComplete);
							}
						}

						if (path != null) {
							// Paths with one node are not followed. The heading points at the
							// current waypoint, but the step size comes from the distance to the
							// final target, so the ghost slows as it nears the target.
							if (currentWaypoint < path.vectorPath.Count && path.path.Count > 1) {
								Vector3 mouvementVect = (path.vectorPath[currentWaypoint] - this.gameObject.transform.position);
								mouvementVect.Normalize();
								newPosition = ComputeNewPosition(mouvementVect,distance);

								ApplyNewPosition(newPosition);

								if (Vector3.Distance(this.gameObject.transform.position, path.vectorPath[currentWaypoint]) < nextWaypointDistance) {
									currentWaypoint++;
								}
							}
							else if (!disableWandering) {
								wandering();
							}
						}
						// This timer only advances in A* mode, so the limit on repaths applies
						// only there.
						timer += Time.deltaTime;
					}
					else{
						mouv.Normalize();
						newPosition = ComputeNewPosition (mouv,distance);
						ApplyNewPosition(newPosition);
					}
				}
			}
			else {
				if (directionTMF != Vector3.zero) {	// Évite la saccade lors du retournement de direction
					// Feeding zero steps averages them with the stored ones, so the buffer empties
					// over several ticks and the ghost eases to a stop.
					var newPosition = ComputeNewPosition(Vector3.zero, 0);
					ApplyNewPosition(newPosition);			
				}else {
					ResetMovementVectors();
					if (!disableWandering) {
						wandering();
					}
				}
			}
		}

		private void Move()
		{
			// Evite que le fantome bouge quand il "quitte" la salle
			if (dir == 0) {
				PlayerMovement();
			}
			else {
				this.gameObject.transform.RotateAround(this.gameObject.transform.position, Vector3.back, 0.0f);
				// Clears any rotation before leaving.
				this.gameObject.transform.localRotation = new Quaternion();
				LeaveScene(dir);
			}
		}
		/// <summary>
		/// Direction 5 shrinks the ghost by 1% per tick. Other directions force A*, lock the target
		/// so the cursor no longer steers, and aim 5 units past the exit point. Example: direction
		/// 1 with a single transition transform at (10, 0) gives a target of (15, 0).
		/// </summary>
		private void LeaveScene(int direction)
		{
			if (direction == 5) { //teleportation
				Vector3 scale = gameObject.transform.localScale;
				scale.x *= 0.99f;
				scale.y *= 0.99f;
				gameObject.transform.localScale = scale;
			}
			else {
				Astar = true;
				isTargetLocked = true;

				// With a possessed object, the exit point is the active portal's position when it
				// has no transition transforms, its only transform, or else the transform nearest
				// the ghost. Without one, it is the ghost's own position.
				if (possessor.Possessed != null) {

					Transform[] targets = PortalComponent.currentlyActive.targetTransitionTransforms;

					if (targets == null || targets.Length == 0) {
						target = PortalComponent.currentlyActive.transform.position;
					}
					else if (targets.Length == 1) {
						target = targets[0].position;
					}
					else {
						Vector3 possessedPos = transform.position;
						Vector3 nearestTargetPos = Vector3.zero;
						float nearestDist = -1;

						foreach (var target in targets) {
							// -1 marks that no candidate has been taken yet. The loop variable
							// hides the target field, which is assigned after the loop.
							if (nearestDist == -1 || Vector3.Distance(target.position, possessedPos) < nearestDist) {
								nearestDist = Vector3.Distance(target.position, possessedPos);
								nearestTargetPos = target.position;
							}
						}

						target = nearestTargetPos;
					}
				}
				else {
					target = transform.position;
				}

				Vector3 v = Vector3.zero;
				if (direction == 1) {
					v = new Vector3(1, 0, 0);
				}
				else if (direction == 2) {
					v = new Vector3(-1, 0, 0);
				}
				else if (direction == 3) {
					v = new Vector3(0, 1, 0);
				}
				else if (direction == 4) {
					v = new Vector3(0, -1, 0);
				}

				target = target + v * 5;
				PlayerMovement();
				// With no path, or with a single-node path whose node is already reached, the
				// ghost is nudged 1/8 unit per tick in the exit direction so it still leaves.
				if (path == null || (path.vectorPath.Count == 1 && Vector3.Distance(transform.position, path.vectorPath[0]) < nextWaypointDistance)) {
					TranslateSelf(v / 8f);
				}
			}
		}

		void ResetMovementVectors()
		{
			this.directionTMO = Vector3.zero;
			this.directionTMTw = Vector3.zero;
			this.directionTMTh = Vector3.zero;
			this.directionTMF = Vector3.zero;
		}
		/// <summary>
		/// The raw step is dir × distance / dureeDeplacement, and the result is the mean of that
		/// step and the four previous results. Example: from rest with a constant raw step s, the
		/// outputs are 0.2s, then 0.24s, then 0.288s, easing in.
		/// </summary>
		private Vector3 ComputeNewPosition(Vector3 dir, float distance)
		{
			var n = distance / dureeDeplacement;
			var dx = dir * n;

			Vector3 avoidRetournement = (dx + this.directionTMO + this.directionTMTw + this.directionTMTh + this.directionTMF) / 5f;

			// Shifts from oldest to newest, so each value is copied before it is overwritten.
			this.directionTMF = this.directionTMTh;
			this.directionTMTh = this.directionTMTw;
			this.directionTMTw = this.directionTMO;
			this.directionTMO = avoidRetournement;

			return this.gameObject.transform.position + avoidRetournement;
		}

		private void ApplyNewPosition(Vector3 pos)
		{
			this.gameObject.transform.position = pos;
			// The possessed object follows unless it is playing its possess animation or
			// translation is blocked.
			if (possessor.Possessed && !possessor.Possessed.animPossess && !blockTranslate) {
				possessor.Possessed.transform.position = pos;
			}
		}

		private void TranslateSelf(float tx, float ty, float tz)
		{
			// Transform.Translate moves in local space by default; the possessed object is then
			// snapped to the ghost.
			this.gameObject.transform.Translate(tx, ty, tz);
			if (possessor.Possessed && !possessor.Possessed.animPossess && !blockTranslate) {
				possessor.Possessed.transform.position = this.gameObject.transform.position;
			}
		}
		public void TranslateSelf(Vector3 v)
		{
			TranslateSelf(v.x, v.y, v.z);
		}
	}
}
