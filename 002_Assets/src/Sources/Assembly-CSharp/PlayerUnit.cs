/*
 * Extends a movable unit with reactions to map triggers, a transparent and corpse display, a
 * host-zombie effect, pets and a pooled ride. Unity's 2D trigger callbacks keep the _colliders
 * list and branch on the touched MapObject's name: hide areas make the unit transparent, while
 * other named areas set flags, move the camera pivot or teleport the local MyPlayerUnit, and any
 * other object is reported through SendTouchMapObject. HandleTUnit applies incoming unit data,
 * then brings the ride and pet in line with unitInfo by creating, replacing or removing them.
 * OnRide and OffRide spawn and despawn ride prefabs through Scene_Game's poolRide, and
 * updateLayout hides the body, shadow, wing and aura while a vehicle exists. TryRespawnAooni is a
 * coroutine that runs the dead or injury UI and the respawn touch panel for the local player.
 */
using System.Collections;
using System.Collections.Generic;

using sylefen;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

using PathologicalGames;

public class PlayerUnit : MovableUnit
{
	public Animator hostzombieEffect;

	[HideInInspector]
	public float lastMoveTime;

	[HideInInspector]
	public float lastPetFeedAt;

	[HideInInspector]
	public RideUnit vehicle;

	/// <summary>
	/// Format path for ride prefabs; the {0} slot takes the name from GetRidePrefabName and is
	/// loaded only when poolRide does not yet hold that prefab.
	/// </summary>
	protected const string ridePrefab = "Data/Sprites/Ride/{0}.prefab";

	/// <summary>
	/// Last known hide-area state; OnTriggerExit2D compares it with a fresh IsInHideArea result to
	/// detect leaving the last overlapping hide area.
	/// </summary>
	private bool inHideArea;

	/// <summary>
	/// While mounted, UI height comes from the ride's upperUI_localHeight so labels sit above the
	/// mount rather than the bare sprite.
	/// </summary>
	public override float height
	{
		get
		{
			if (vehicle != null)
			{
				return vehicle.upperUI_localHeight;
			}

			return base.height;
		}
	}

	public override void Awake()
	{
		base.Awake();

		_playerUnit = this;

		if (hostzombieEffect != null)
		{
			hostzombieEffect.gameObject.SetActive(false);
		}

		lastPetFeedAt = Time.time;
	}

	/// <summary>
	/// Re-running Awake on spawn hides the host-zombie effect again and restarts the pet-feed timer
	/// for a reused pooled instance.
	/// </summary>
	public void OnSpawned()
	{
		Awake();
	}

	public void OnTriggerEnter2D(Collider2D c)
	{
		// Every overlapping collider is recorded, even when it has no MapObjectTrigger or the game
		// is locked, so IsInHideArea sees the full current overlap set; Contains keeps duplicates
		// out.
		if (!_colliders.Contains(c))
		{
			_colliders.Add(c);
		}

		MapObjectTrigger trigger = c.GetComponent<MapObjectTrigger>();

		if (trigger == null)
		{
			return;
		}

		// While the game is locked, triggers are only recorded and have no effect.
		if (GameManager.Get().isLocked)
		{
			return;
		}

		MapData.MapObject mObject = trigger.mObject;

		if (mObject.name.Equals("HIDEAREA"))
		{
			this.inHideArea = true;

			this.SetTransparent(true);
		}
		else if (mObject.name.Equals("CAMPAREA"))
		{
			if (this.isMe)
			{
				MyPlayerUnit unit = this as MyPlayerUnit;
				if (unit != null)
				{
					unit.inTentArea = true;
				}
			}
		}
		else if (mObject.name.StartsWith("CAMERA_AREA_"))
		{
			if (this.isMe)
			{
				MyPlayerUnit unit = this as MyPlayerUnit;

				if (unit != null)
				{
					unit.inCameraArea = true;
				}

				// The name suffix is parsed as direction then distance. Example:
				// "CAMERA_AREA_UP_150" gives cameraArea "UP_150", dir up and distance 150, so the
				// pivot is (0, -1.5), opposite to the named direction and scaled down by 100. An
				// unknown direction returns without moving the pivot, though inCameraArea is
				// already set; float.Parse throws on a non-numeric suffix.
				string cameraArea = mObject.name.Substring("CAMERA_AREA_".Length);

				Vector3 dir;
				float distance;

				if (cameraArea.StartsWith("UP_"))
				{
					dir = Vector3.up;
					distance = float.Parse(cameraArea.Substring("UP_".Length));
				}
				else if (cameraArea.StartsWith("DOWN_"))
				{
					dir = Vector3.down;
					distance = float.Parse(cameraArea.Substring("DOWN_".Length));
				}
				else if (cameraArea.StartsWith("LEFT_"))
				{
					dir = Vector3.left;
					distance = float.Parse(cameraArea.Substring("LEFT_".Length));
				}
				else if (cameraArea.StartsWith("RIGHT_"))
				{
					dir = Vector3.right;
					distance = float.Parse(cameraArea.Substring("RIGHT_".Length));
				}
				else
				{
					return;
				}

				Vector3 pivot = -dir * (distance / 100f);

				Scene_Game.Get().followCamera.SetPivot(pivot.x, pivot.y, true);
			}
		}
		else if (mObject.name.Equals("DEADAREA"))
		{
			if (this.isMe)
			{
				MyPlayerUnit unit = this as MyPlayerUnit;

				if (unit != null)
				{
					unit.SendSelfAttacked(unit, 200);
				}
			}
		}
		else if (mObject.name.StartsWith("TELEPORT"))
		{
			if (this.isMe)
			{
				// The player's offset from the trigger is kept across the jump. Example: trigger
				// at (10,5) and player at (9,5) give sub (1,0); with the "_TO" object at (40,20)
				// the player lands at (39,20). Camera LateUpdate and UpdateTiles run right away so
				// the view and tiles follow at once.
				Vector2 sub = (Vector2)new Vector2(mObject.x, mObject.y) - (Vector2)this.gamePosition;

				MapData.MapObject telePos = Scene_Game.Get().terrain.mapData.GetObjectByName(mObject.name + "_TO");
				if (telePos != null)
				{
					this.gamePosition = (ObscuredVector2)(new Vector2(telePos.x, telePos.y) - sub);
					Scene_Game.Get().followCamera.LateUpdate();
					Scene_Game.Get().terrain.UpdateTiles();
				}
				else
				{
					// A TELEPORT object with no matching "_TO" object is reported like an ordinary
					// map object.
					MyPlayerUnit unit = this as MyPlayerUnit;

					if (unit != null)
					{
						unit.SendTouchMapObject(c.transform.localPosition, mObject);
					}
				}
			}
		}
		else if (mObject.name.StartsWith("SLIPINGAREA"))
		{
			if (this.isMe)
			{
				MyPlayerUnit unit = this as MyPlayerUnit;

				if (unit != null)
				{
					// trigger slipingArea의 중첩
					if (unit._inSlipingArea)
					{
						unit._isOverLapSlipingArea = true;
					}
					else
					{
						unit._inSlipingArea = true;
						// Input is disabled only on entering the first slipping area; an
						// overlapping second entry only sets the overlap flag, and input comes
						// back on the exit that clears _inSlipingArea.
						Scene_Game.Get().SetController(false);
					}
				}
			}
		}
		else
		{
			if (this.isMe)
			{
				MyPlayerUnit unit = this as MyPlayerUnit;
				if (unit != null)
				{
					unit.SendTouchMapObject(c.transform.localPosition, mObject);
				}
			}
		}
	}

	/// <summary>
	/// Walks backwards so RemoveAt on destroyed colliders does not skip entries, only counts
	/// colliders tagged "MapObjectTrigger", and stops at the first HIDEAREA.
	/// </summary>
	public bool IsInHideArea()
	{
		bool flag = false;

		for (int i = _colliders.Count - 1; i >= 0; i--)
		{
			Collider2D c3 = _colliders[i];

			if (c3 == null)
			{
				_colliders.RemoveAt(i);
			}
			else if (c3.CompareTag("MapObjectTrigger"))
			{
				MapObjectTrigger component = c3.GetComponent<MapObjectTrigger>();

				if (component != null)
				{
					MapData.MapObject mObject = component.mObject;

					if (mObject.name.Equals("HIDEAREA"))
					{
						flag = true;

						break;
					}
				}
			}
		}

		return flag;
	}

	public void OnTriggerExit2D(Collider2D c)
	{
		_colliders.Remove(c);

		bool flag = this.IsInHideArea();

		// Visibility is restored only on the change from hidden to not hidden, and only when no
		// FanShaped exists or it does not overlap the box collider; passing true also brings back
		// the name label.
		if (flag != this.inHideArea && !flag)
		{
			if (FanShaped.Get() == null || !FanShaped.Get().IsOverlapWithCollider(this._boxCollider))
			{
				this.SetTransparent(false, true);
			}
		}

		inHideArea = flag;

		// The remaining exit handling applies only to the local MyPlayerUnit; the camera test uses
		// the prefix without the trailing underscore, so any CAMERA_AREA name matches.
		if (this.isMe)
		{
			bool isPlayer = this is MyPlayerUnit;
			if (isPlayer)
			{
				MapObjectTrigger trigger = c.GetComponent<MapObjectTrigger>();

				if (trigger != null)
				{
					MapData.MapObject mObject = trigger.mObject;

					if (mObject.name.Equals("CAMPAREA"))
					{
						MyPlayerUnit unit = this as MyPlayerUnit;
						if (unit != null)
						{
							unit.inTentArea = false;
						}
					}
					else if (mObject.name.StartsWith("CAMERA_AREA"))
					{
						MyPlayerUnit unit = this as MyPlayerUnit;
						if (unit != null)
						{
							unit.OnExitCameraArea();
						}
					}
					else if (mObject.name.StartsWith("SLIPINGAREA"))
					{
						MyPlayerUnit unit = this as MyPlayerUnit;
						if (unit != null)
						{
							// slipingarea triggerexit handling
							if (unit._isOverLapSlipingArea)
							{
								// The first exit from overlapping slipping areas only consumes the
								// overlap flag; the next exit stops the unit and gives control
								// back.
								unit._isOverLapSlipingArea = false;
							}
							else
							{
								unit._inSlipingArea = false;

								unit.stop();
								Scene_Game.Get().SetController(true);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing when the state is unchanged or there is no effect Animator, so _isHostZombie
	/// stays unchanged without an effect. The "HostZombie" trigger fires only when setting; the
	/// effect object is shown or hidden only when a room exists and its mode is not 44.
	/// </summary>
	public void SetHostZombie(bool set)
	{
		if (_isHostZombie == set)
		{
			return;
		}

		if (this.hostzombieEffect == null)
		{
			return;
		}

		this._isHostZombie = set;

		if (set)
		{
			this.hostzombieEffect.SetTrigger("HostZombie");
		}

		Room room = Scene_Game.Get().room;

		if (room != null && room.mode != 44)
		{
			this.hostzombieEffect.gameObject.SetActive(set);
		}

		HandleResourceUpdated(true);
	}

	/// <summary>
	/// The body sprite and wing show only when neither riding nor transparent. A ride is hidden for
	/// partners and while transparent, and a MyPlayerUnit shows its transparentVehicle instead.
	/// Becoming visible despawns any chat balloon. updateLayout then runs SetRideUI, which hides
	/// the body again while a vehicle exists.
	/// </summary>
	public virtual void SetTransparent(bool set, bool setLabels = false)
	{
		Utility.SetActive(_sprite, vehicle == null && !set);

		if (showWing && _wing != null)
		{
			Utility.SetActive(_wing, vehicle == null && !set);
		}

		if (setLabels)
		{
			_showName = !set;
		}

		if (vehicle != null)
		{
			Utility.SetActive(vehicle, !vehicle.isPartner && !set);

			MyPlayerUnit my_unit = this as MyPlayerUnit;

			if (my_unit != null && my_unit.transparentVehicle != null)
			{
				Utility.SetActive(my_unit.transparentVehicle, !vehicle.isPartner && set);
			}
		}

		if (!set && _chatBalloon != null)
		{
			DespawnChatBalloon(_chatBalloon.transform);
		}

		_isTransparent = set;

		updateLayout();
	}

	public virtual void SetLabelTransparent(bool set)
	{
		_showName = !set;

		updateLayout();
	}

	/// <summary>
	/// Changes only sprite colour, to half alpha or white, without activating or deactivating
	/// anything.
	/// </summary>
	public void SetObserverTransparent(bool set)
	{
		_sprite.color = set ? new Color(1f, 1f, 1f, 0.5f) : Color.white;

		if (showWing && _wing != null)
		{
			_wing.color = set ? new Color(1f, 1f, 1f, 0.5f) : Color.white;
		}
	}

	/// <summary>
	/// The corpse object is toggled unless the room is in a medic-respawn mode or mode 25 and the
	/// unit's enemyTag is 1. The shadow shows only when not a corpse and shadows are not hidden,
	/// and it stays off when the unit resource disables it. The HP bar and balloon are only hidden
	/// here; clearing leaves them as they are. The box collider is off while a corpse.
	/// </summary>
	public void SetCorpse(bool set)
	{
		if (_isCorpse == set)
		{
			return;
		}

		_isCorpse = set;

		if ((!Constants.Mode.IsMedicRespawnMode(Scene_Game.Get().room.mode) && Scene_Game.Get().room.mode != 25) || unitInfo.enemyTag != 1)
		{
			if (_corpse != null)
			{
				_corpse.gameObject.SetActive(set);
			}
		}

		Utility.SetActive(_sprite, !set);

		if (_transparentSprite != null)
		{
			Utility.SetActive(_transparentSprite, !set);
		}

		_shadowSprite.SetActive(!GameManager.Get().HideShadow && !set);

		if (this._resourceUnit != null && this._resourceUnit.disableShadow)
		{
			_shadowSprite.SetActive(false);
		}

		if (set && _hpBar != null)
		{
			Utility.SetActive(_hpBar, false);
		}

		if (set && _balloonSprite != null)
		{
			Utility.SetActive(_balloonSprite, false);
		}

		if (_isHostZombie && this.hostzombieEffect != null)
		{
			this.hostzombieEffect.gameObject.SetActive(!set);
		}

		SetBoxColider(!set);

		updateLayout();
	}

	public override void HandleTUnit(TUnit unit, bool applyPosition = true)
	{
		// The id is captured before the base call so a change of identity can be detected.
		// Example: id 5 becomes 8, old skillOnID 0 and incoming 3 fires skill 3 at once.
		long originId = this.id;

		base.HandleTUnit(unit, applyPosition);

		bool idChanged = originId != this.id;

		if (unit.skillOnID > 0 && this.skillOnID <= 0 && idChanged)
		{
			ShootSkill(unit.skillOnID, gamePosition, gameDirection, special: false);
		}

		this.skillOnID = unit.skillOnID;

		// Four ride cases: mount if newly riding, dismount if no longer riding, remount on a
		// different ride id, otherwise refresh the master and partner links.
		if (this.vehicle == null)
		{
			if (unitInfo.ride != null)
			{
				OnRide(unitInfo.ride.unitID, unitInfo.ride.masterID);
			}
		}
		else
		{
			if (unitInfo.ride == null)
			{
				OffRide();
			}
			else if (this.vehicle.id != unitInfo.ride.unitID)
			{
				OffRide();
				OnRide(unitInfo.ride.unitID, unitInfo.ride.masterID);
			}
			else
			{
				UpdateRide(unitInfo.ride);
			}
		}

		bool is_ingame_pet_mode = Constants.Mode.IsIngamePetMode(Scene_Game.Get().room.mode);

		bool is_coundtwn = Scene_Game.Get().room.state == (int)Constants.RoomState.COUNTDOWN || Scene_Game.Get().room.state == (int)Constants.RoomState.GAMING;

		// Pets are left alone while inactive, or in an in-game pet mode during countdown or play.
		// A changed pet id is replaced by a coroutine, and removal passes whether the room is
		// READY.
		if (this.isActiveAndEnabled && !(is_ingame_pet_mode && is_coundtwn))
		{
			if (this.pet == null)
			{
				if (unitInfo.pet != null)
				{
					CreatePet(!isMe && idChanged);
				}
			}
			else
			{
				if (unitInfo.pet != null)
				{
					if (pet.id != unitInfo.pet.unitID)
					{
						StartCoroutine(DestroyAndCreatePet());
					}
				}
				else
				{
					StartCoroutine(DestroyPet(Scene_Game.Get().room.state == (int)Constants.RoomState.READY));
				}
			}
		}
	}

	/// <summary>
	/// When another unit is master, this ride is marked as a partner and linked to the master; with
	/// a DoubleRideUnit, the master's layout and name label refresh only if SetPartnerUnit accepts
	/// this unit. A living unit that is its own master but still holds a partner double ride
	/// rebuilds it as its own.
	/// </summary>
	private void UpdateRide(TRide ride)
	{
		if (ride.masterID != id)
		{
			PlayerUnit unit = Scene_Game.Get().GetUnitByID(ride.masterID) as PlayerUnit;
			if (unit != null && unit.vehicle != null)
			{
				if (unit.vehicle as DoubleRideUnit)
				{
					vehicle.SetPartner(true);
					vehicle.SetMaster(unit);
					if (((DoubleRideUnit)unit.vehicle).SetPartnerUnit(this))
					{
						unit.updateLayout();
						((DoubleRideUnit)unit.vehicle).RefreshNameLabel(unit, this);
					}
				}
				else
				{
					vehicle.SetMaster(unit);
				}
			}
		}
		else if (!Contains(UnitState.DEAD) && vehicle.isPartner && vehicle is DoubleRideUnit)
		{
			OffRide();
			OnRide(ride.unitID, this.id);
		}
		_isMovingByOther = vehicle.isPartner;
		Utility.SetActive(vehicle, !vehicle.isPartner && !isTransparent);
	}

	/// <summary>
	/// In non-medic modes the unit becomes a corpse first. For the local player the camera detaches
	/// and, unless startImmediately is set, input is disabled, grayscale and the dead or injury UI
	/// are shown for 3 seconds. It then exits if the unit is no longer DEAD, otherwise runs the
	/// touch panel for fTime seconds, passing 5 in medic-respawn modes and 10 otherwise.
	/// </summary>
	public IEnumerator TryRespawnAooni(float fTime, bool startImmediately = false)
	{
		if (!Constants.Mode.IsMedicRespawnMode(Scene_Game.Get().room.mode))
		{
			SetCorpse(true);
			AudioController.Play("SE_ZOMBIE_DEATH");
		}
		else
		{
			AudioController.Play("SE_MEDIC");
		}

		if (isMe)
		{
			AudioController.Play("SE_HEART_DEFAULT");

			Scene_Game.Get().followCamera.SetTarget(null);

			if (!startImmediately)
			{
				Scene_Game.Get().SetController(false);
				Scene_Game.Get().SetGrayscale(true);

				if (Constants.Mode.IsMedicRespawnMode(Scene_Game.Get().room.mode))
				{
					Scene_Game.Get().ShowInjuryUI(true);
				}
				else
				{
					Scene_Game.Get().ShowDeadUI(true);
				}

				yield return new WaitForSeconds(3);
			}

			// room 에서 game_end 를 받음으로 나갔을 수 있으니 확인
			if (!Contains(UnitState.DEAD))
			{
				yield break;
			}

			if (Constants.Mode.IsMedicRespawnMode(Scene_Game.Get().room.mode))
			{
				Scene_Game.Get().ShowInjuryUI(false);
			}
			else
			{
				Scene_Game.Get().ShowDeadUI(false);
			}

			Scene_Game.Get().StartRespawnAooni();
			Panel_RespawnAooni respawn_aooni = Scene_Game.Get().respawnAooni;

			Utility.SetActive(respawn_aooni, true);
			respawn_aooni.StartTouch((int)this.unitInfo.id, fTime, Constants.Mode.IsMedicRespawnMode(GameManager.Get().room.mode) ? 5 : 10, Constants.Mode.IsMedicRespawnMode(GameManager.Get().room.mode));

			// The map is captured before waiting so OnFailRespawn can tell whether the player is
			// still on the same map.
			ResourceMap curMap = ResourceManager.Get().getMapByID(Scene_Game.Get().terrain.dataID);

			yield return new WaitForSeconds(fTime);

			bool success = respawn_aooni.StopTouch();

			UnityEngine.Object.Destroy(respawn_aooni);
			respawn_aooni = null;

			// Failure covers both a failed touch and cannotSurvive.
			if (!success || cannotSurvive)
			{
				OnFailRespawn(curMap);
			}
		}
	}

	/// <summary>
	/// Ignored once the unit is no longer dead. Non-medic modes give back control and clear the
	/// corpse; medic modes stop healing and show the injury UI again only if the room is still
	/// GAMING on the map where the unit fell.
	/// </summary>
	private void OnFailRespawn(ResourceMap deadMap)
	{
		if (!Contains(UnitState.DEAD))
		{
			return;
		}

		if (!Constants.Mode.IsMedicRespawnMode(Scene_Game.Get().room.mode))
		{
			Scene_Game.Get().SetController(true);
			SetCorpse(false);
		}
		else
		{
			SetMedicHealing(false);

			Room room = Scene_Game.Get().room;
			ResourceMap currentMap = ResourceManager.Get().getMapByID(Scene_Game.Get().terrain.dataID);
			if (room != null && room.state == (int)Constants.RoomState.GAMING && deadMap == currentMap)
			{
				Scene_Game.Get().ShowInjuryUI(true);
			}
		}
	}

	/// <summary>
	/// Plays the ride effect, spawns the prefab (no-op if a vehicle already exists) and sets its
	/// stop state from the current terrain's story-stage check. The ride is hidden for partners or
	/// while transparent, and partners move with the master.
	/// </summary>
	public virtual void OnRide(int vehicleID, long masterID = -1)
	{
		_lastHeight = -1;

		MakeRideEffect();
		MakeRidePrefab(ref vehicle, vehicleID, masterID);

		Terrain2D terrain = Scene_Game.Get().terrain;
		if (terrain != null)
		{
			vehicle.MakeStop(StoryModeConstants.IsHeroesEP2Stage0(terrain.dataID));
		}
		Utility.SetActive(vehicle, !vehicle.isPartner && !isTransparent);
		_isMovingByOther = vehicle.isPartner;
		updateLayout();
	}

	/// <summary>
	/// Partners are dismounted first, each through its own OffRide. A unit riding as another's
	/// partner then removes itself from the master's list before the prefab is despawned.
	/// </summary>
	public virtual void OffRide()
	{
		if (vehicle == null)
			return;

		_lastHeight = -1;

		Utility.SetActive(_sprite, !isTransparent);

		for (int i = 0; i < vehicle.partners.Count; i++)
		{
			PlayerUnit partner = vehicle.partners[i];
			if (partner != null)
			{
				partner.SetMoveByOther(false);
				if (partner.vehicle != null)
					partner.OffRide();
			}
		}

		PlayerUnit master = vehicle.GetMaster();
		if (master != null && master.vehicle != null && master.id != this.id)
		{
			master.vehicle.HandleLeftPartner(this);
		}

		DestroyRidePrefab(ref vehicle);
		updateLayout();

	}

	/// <summary>
	/// Returns at once if the slot is filled, and loads the prefab into the pool on first use. A
	/// rideLimit of 2 uses DoubleRideUnit: a positive masterID other than this id makes this unit a
	/// partner, mounts the master first if needed and snaps to the master's position; the default
	/// masterID of -1 makes this unit the master.
	/// </summary>
	protected void MakeRidePrefab(ref RideUnit unit, int vehicleID, long masterID, bool makeTransparent = false)
	{
		if (unit != null)
			return;

		SpawnPool poolRide = Scene_Game.Get().poolRide;
		ResourceItem vehicle = ResourceManager.Get().getItemByID(vehicleID);

		if (vehicle != null)
		{
			string resourcePath = ResourceManager.Get().GetRidePrefabName(this, vehicle);

			if (!poolRide.prefabs.ContainsKey(resourcePath))
			{
				GameObject picket = Utility.LoadResource<GameObject>(string.Format(ridePrefab, resourcePath), true);

				if (picket != null)
				{
					poolRide.AddPrefabPool(picket.transform);
				}
			}

			Transform t = poolRide.Spawn(resourcePath);

			if (t != null)
			{
				t.SetParent(transform);

				if (vehicle.rideLimit == 2)
				{
					unit = t.gameObject.GetComponent<DoubleRideUnit>();

					if (masterID > 0 && masterID != this.id)
					{
						PlayerUnit masterUnit = Scene_Game.Get().GetUnitByID(masterID) as PlayerUnit;
						if (masterUnit != null)
						{
							RideUnit vehicleRide = masterUnit.vehicle;
							if (vehicleRide == null)
							{
								masterUnit.OnRide(vehicleID, masterID);
							}
							(unit as DoubleRideUnit).InitInGame(vehicleID, masterUnit, this, makeTransparent);
							this.gamePosition = masterUnit.gamePosition;
						}
						else
							(unit as DoubleRideUnit).InitInGame(vehicleID, null, this, makeTransparent);
						unit.SetPartner(true);
					}
					else
					{
						DoubleRideUnit unit_as_DoubleRide = unit as DoubleRideUnit;
						if (unit_as_DoubleRide != null)
						{
							unit_as_DoubleRide.InitInGame(vehicleID, this, null, makeTransparent);
						}
					}
				}
				else
				{
					unit = t.gameObject.GetComponent<RideUnit>();
					unit.InitInGame(vehicleID, this, makeTransparent);
				}
			}
		}
	}

	/// <summary>
	/// Needs a non-null ride; clears alpha fading, resets ride state and partners, despawns, and
	/// nulls the caller's field through ref.
	/// </summary>
	protected void DestroyRidePrefab(ref RideUnit unit)
	{
		SpawnPool poolRide = Scene_Game.Get().poolRide;

		if (unit.adjustAlpha != null)
		{
			unit.adjustAlpha.Clear();
		}
		unit.Clear();
		poolRide.Despawn(unit.transform, true);
		unit = null;
	}

	/// <summary>
	/// Only hides while riding; on dismount the shadow, wing and aura keep their current state, and
	/// the transparent sprites return only as the mode manager allows.
	/// </summary>
	private void SetRideUI(bool set)
	{
		if (_sprite != null && set)
		{
			Utility.SetActive(_sprite, false);
		}

		if (_transparentSprite != null)
		{
			if (set)
			{
				Utility.SetActive(_transparentSprite, false);
			}
			else
			{
				Utility.SetActive(_transparentSprite, isTransparent && Scene_Game.Get().room.modeManager.ShowTransParentSprite());
			}
		}

		if (_shadowSprite != null)
		{
			_shadowSprite.SetActive(!set && Utility.IsActive(_shadowSprite));
		}

		if (_wing != null)
		{
			Utility.SetActive(_wing, !set && Utility.IsActive(_wing));
		}

		if (_transparentWing != null)
		{
			Utility.SetActive(_transparentWing, !set && Utility.IsActive(_transparentWing) && Scene_Game.Get().room.modeManager.ShowTransParentSprite());
		}

		if (_aura != null)
		{
			_aura.SetActive(!set && Utility.IsActive(_aura));
		}
	}

	public override void updateLayout(bool forceUpdate = false, bool updateLabels = false)
	{
		base.updateLayout(forceUpdate, updateLabels);

		SetRideUI(vehicle != null);
	}


	/// <summary>
	/// Fires skill 2100 at the unit's position as the mount effect.
	/// </summary>
	private void MakeRideEffect()
	{
		ShootSkill(2100, gamePosition, originDirection, special: false);
	}
}
