/*
 * Defines a skill loaded from one XML node, plus the runtime lookups that use it. LoadFrom first
 * reads shared fields, then picks the effect type from the lowercased EffectType text and reads
 * the fields only that type uses, then reads the remaining optional fields with their defaults.
 * GetChargeSkill works on the sorted charge thresholds built during loading. GetNextChangeSkill
 * and GetCurChangeSkill share an index stored on the instance, so every holder of the same
 * ResourceSkill moves through one sequence. GetSprite creates sprites on first use and keeps them
 * on the instance.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System.IO;
using System.Globalization;
using sylefen;
using CodeStage.AntiCheat.ObscuredTypes;

public class ResourceSkill : ResourceBase
{
	public string desc;
	/// <summary>
	/// Combat values use obscured types from the anti-cheat library, and plain floats, ints and
	/// bools are assigned to them directly. The initializer 5 is replaced in LoadFrom by the parsed
	/// ShotRange, whose default text is also "5".
	/// </summary>
	public ObscuredFloat shotRange = 5;
	public ObscuredFloat coolTime;
	public bool shareCoolTime;
	public List<Sprite> images = new List<Sprite>();

	/// <summary>
	/// Set in LoadFrom from the EffectType text; it decides which type-specific fields get read.
	/// </summary>
	public EffectType effectType;

	public string spriteName;
	/// <summary>
	/// Sprite caches filled lazily by GetSprite: one for the plain sprite and one for each team
	/// color.
	/// </summary>
	private ResourceSprite _sprite;
	private ResourceSprite _redSprite;
	private ResourceSprite _blueSprite;

	public string shotSound;
	public bool soundPlayOnce;
	public ObscuredFloat shotDistance;
	public ObscuredFloat shotSpeed;
	public ObscuredBool penetration;
	public ObscuredFloat explodingRange = 0;
	public ObscuredFloat explodingTime = 0;
	public ObscuredInt explodingDamage = 0;
	public ObscuredInt damage = 0;
	public ObscuredInt shotAreaWidth = 1;
	public ObscuredInt shotAreaHeight = 1;
	public ObscuredInt shotAreaStartPos = 1;
	public bool isCrossShotArea;
	public string effect;
	public float effectTime;
	public bool effectRotateAccordingSkill;
	public float effectX;
	public float effectY;
	public bool effectOnUnit;
	public bool effectOnUnitBottom;
	public bool effectOnSkillBottom;
	public int effectHeight;
	public bool effectOnUsingPos;
	public string effectTrigger;
	public bool effectTurning;
	public bool effectRotate;
	public bool effectHasDirection;
	public string effectOnObjectPos;

	public float checkPeriod;
	public float pressChargingRatio;
	public float pressFirstCost;
	public int guageSkill;
	public float guageCost;
	public bool isStun;
	public float stunTime;
	public float selfStunTime;
	public int selfSlow;
	public float selfSlowTime;
	public int summonedID;
	public bool canSummonDuplicatePos;
	public bool isDash;
	public float dashInvincibleTime;
	public float dashSpeed;
	public int dashRange;
	public float dashStartDelay;
	public float dashFinalDelay;
	public bool dashTurnBack;
	public bool dashStartTurnBack;
	public bool dashSoundOff;
	public bool isDashAttack;
	public int dashAttackWidth;
	public bool teamColorEffect;
	public int buffSkill;
	public int buffCancelSkill;
	public int extraEffectSkill;
	public float buffDuration;
	public bool buffMovability;

	public float pushSpeed;
	public int pushLength;
	public int checkSize;
	public bool useAttackedEffect;

	/// <summary>
	/// A follow-up skill given by ID, with a delay and a position flag taken from the ChainSkill
	/// element.
	/// </summary>
	public class ChainSkill {
		public ChainSkill(int id, float delay, bool atUsingPos) {
			this.id = id;
			this.delay = delay;
			this.atUsingPos = atUsingPos;
		}

		public int id {get; private set;}
		public float delay {get; private set;}
		public bool atUsingPos {get; private set;}
		/// <summary>
		/// Resolved through ResourceManager on every access rather than at load, so the target
		/// skill only has to exist when this property is read.
		/// </summary>
		public ResourceSkill skill {
			get {
				return ResourceManager.Get().getSkillByID(id);
			}
		}
	}

	//차징관련변수
	public bool canMoveDuringCharge;
	/// <summary>
	/// Maps a charge-time threshold to the skill ID used after charging longer than it; filled only
	/// for charge skills.
	/// </summary>
	public Dictionary<float, int> chargeSkillMap;
	/// <summary>
	/// Keys of chargeSkillMap sorted ascending; stays null unless some threshold is above zero.
	/// </summary>
	private List<float> _chargeTimeList;
	public float maxChargeTime;
	public int pressStartSkill;

	public int changeType;
	public List<int> changeSkills;
	/// <summary>
	/// Position in changeSkills shared by GetNextChangeSkill and GetCurChangeSkill; it starts at 0.
	/// </summary>
	private int _curChangeSkillIdx;
	public string senderAnimatorTrigger;
	public List<ChainSkill> chainSkills;

	public List<int> interactableTile;
	public bool noAttackSkill;
	public Vector2 setPlayerDirection;
	public bool mustAttack;
	public bool notShowToMe;
	public int influenceSkill;
	public string influenceTrigger;

	public float duration;
	public bool isRespawn;

	public enum EffectType
	{
		/// <summary>
		/// NONE is -1, so the default value of an EffectType field is DIRECT (0), not NONE.
		/// </summary>
		NONE = -1,
		DIRECT = 0,
		THROW = 1,
		PRESSING = 2,
		EXPLODE = 3,
		WITCH = 4,		//마녀스킬
		DASH_ATTACK = 5,
		BUFF = 6,
		PUSH = 7,
		EFFECT = 8,		//이펙트 생성후 이펙트아에 효과가 있음
		EP3_BOSS = 9,
		CHARGE = 10,
		CHANGE = 11,
		WARNING = 12,
		CHARGE_START = 13,
		INTERACTION = 14,
		EXPLODE_MISSILE = 15,
		PRESSING_EFFECT = 16,
		SHAKE_MY_PLAYER = 17,
		DURATION = 18,
		ON_OFF = 19,
	}

	private ResourceSkill(int id) : base(id){}

	/// <summary>
	/// Returns null when no sprite name is set. With teamColorEffect, team 0 and team 1 load a
	/// variant named from the sprite's file name without extension: "fx/fire.txt" becomes
	/// "fire_Red.txt" or "fire_Blue.txt". Any other team falls through to the plain sprite. Each
	/// sprite is created once and reused on later calls.
	/// </summary>
	public ResourceSprite GetSprite(MovableUnit sender) {
		if (Utility.IsNullOrEmpty(spriteName)) {
			return null;
		}

		if (teamColorEffect) {//오브젝트 색을 내 팀색으로 변경
			// The sender's player is looked up in the current game room by its player ID to read
			// its team.
			var room = Scene_Game.Get().room;
			var p = room.GetTPlayerByID(sender.unitInfo.playerID);
			var team = p.game.team;

			if (team == 0) {
				if (_redSprite == null) {
					_redSprite = new ResourceSprite(string.Format("{0}_Red.txt", Path.GetFileNameWithoutExtension(spriteName)));
				}
				return _redSprite;
			}
			else if (team == 1) {
				if (_blueSprite == null) {
					_blueSprite = new ResourceSprite(string.Format("{0}_Blue.txt", Path.GetFileNameWithoutExtension(spriteName)));
				}
				return _blueSprite;
			}
		}

		if (_sprite == null) {
			_sprite = new ResourceSprite(spriteName);
		}

		return _sprite;
	}

	public Sprite icon
	{
		get {
			// The first loaded image serves as the icon; null when none were loaded.
			if (images.Count == 0) {
				return null;
			}
			return images[0];
		}
	}

	public static ResourceSkill LoadFrom(XmlNode n){
		var item = new ResourceSkill(int.Parse(n.Attributes["ID"].InnerText));

		item.name = Utility.GetChildText(n, "Name");

		item.desc = Utility.GetChildText(n, "Desc");

		item.spriteName = Utility.GetChildText(n, "Sprite");

		item.coolTime = Utility.GetChildFloat(n, "CoolTime", 1.5f);
		item.shareCoolTime = Utility.GetChildBoolean(n, "ShareCoolTime", false);

		var images = n.SelectNodes(".//Image");
		// When SelectNodes gives no Image list, the whole skill is discarded and the caller
		// receives null after the log line.
		if (images == null) {//이미지가 null이면...
			Utility.Log("Skill's images are null");
			return null;
		}

		for (int i = 0; i < images.Count; i++) {
			var image = images[i];
			// Each Image text is a sprite path under Data/Sprites/SkillIcons, loaded in document
			// order, so images[0] becomes the icon.
			item.images.Add(Utility.LoadResource<Sprite>("Data/Sprites/SkillIcons/" + image.InnerText));
		}

		// The EffectType element is required. Matching uses lowercased text, so "DashAttack"
		// selects DASH_ATTACK. Text that matches no branch leaves effectType at the enum default
		// 0, which is DIRECT.
		var effectTypeText = n.SelectSingleNode(".//EffectType").InnerText.ToLower();

		if (effectTypeText.Equals("direct")) {
			item.effectType = EffectType.DIRECT;

		} else if (effectTypeText.Equals("throw")) {
			item.effectType = EffectType.THROW;
			// Floats are parsed with the invariant culture, so "1.5" reads the same under any
			// device locale; a missing element parses the default text "0".
			item.shotDistance = float.Parse(Utility.GetChildText(n, "ShotDistance", "0"), CultureInfo.InvariantCulture);
			item.shotSpeed = float.Parse(Utility.GetChildText(n, "ShotSpeed", "0"), CultureInfo.InvariantCulture);

		} else if (effectTypeText.Equals("pressing")) {
			item.effectType = EffectType.PRESSING;
			// Pressing and charge skills both read their start skill from the ChargeStartSkill
			// element.
			item.pressStartSkill = Utility.GetChildInt(n, "ChargeStartSkill", -1);

		} else if (effectTypeText.Equals("explode")) {
			item.effectType = EffectType.EXPLODE;
			item.shotDistance = float.Parse(Utility.GetChildText(n, "ShotDistance", "0"), CultureInfo.InvariantCulture);
			item.shotSpeed = float.Parse(Utility.GetChildText(n, "ShotSpeed", "0"), CultureInfo.InvariantCulture);
			item.explodingTime = float.Parse(Utility.GetChildText(n, "ExplodingTime", "0"), CultureInfo.InvariantCulture);
			item.explodingRange = float.Parse(Utility.GetChildText(n, "ExplodingRange", "0"), CultureInfo.InvariantCulture);

		} else if (effectTypeText.Equals("witch")) {
			item.effectType = EffectType.WITCH;

		} else if (effectTypeText.Equals("dashattack")) {
			item.effectType = EffectType.DASH_ATTACK;

		} else if (effectTypeText.Equals("buff")) {
			item.effectType = EffectType.BUFF;

		} else if (effectTypeText.Equals("push")) {
			item.effectType = EffectType.PUSH;

		} else if (effectTypeText.Equals("none")) {
			item.effectType = EffectType.NONE;

		} else if (effectTypeText.Equals("effect")) {
			item.effectType = EffectType.EFFECT;

		} else if (effectTypeText.Equals("ep3boss")) {
			item.effectType = EffectType.EP3_BOSS;

		} else if (effectTypeText.Equals("charge")) {
			item.effectType = EffectType.CHARGE;
			item.pressStartSkill = Utility.GetChildInt(n, "ChargeStartSkill", -1);
			// Movement during charge defaults to true only in this branch; other skills keep
			// false.
			item.canMoveDuringCharge = Utility.GetChildBoolean(n, "CanMoveDuringCharge", true);
			item.chargeSkillMap = new Dictionary<float, int>();

			var chargeSkills = n.SelectNodes(".//ChargeSkill");
			var maxChargeTime = -1f;
			for (int i = 0; i < chargeSkills.Count; i++) {
				var charSkill = chargeSkills[i];

				// Each ChargeSkill element carries its threshold and target skill in attributes,
				// not in child elements.
				var time = Utility.GetAttributeFloat(charSkill, "ChargeTimeOver", -1);
				var skillID = Utility.GetAttributeInt(charSkill, "ChargeSkillID", -1);
				// An entry is kept only with a threshold of at least 0 and a positive skill ID. A
				// repeated threshold makes Dictionary.Add throw.
				if (time >= 0 && skillID > 0) {
					item.chargeSkillMap.Add(time, skillID);
					if (time > maxChargeTime) {
						maxChargeTime = time;
					}
				}
			}

			// The sorted list is built only when the largest threshold is above 0. Thresholds 0.5
			// → 101 and 1.5 → 102 give maxChargeTime 1.5 and the list [0.5, 1.5]. A lone threshold
			// of 0 leaves the list null, so GetChargeSkill then returns -1.
			if (maxChargeTime > 0) {//차징이 먹힌 경우
				item.maxChargeTime = maxChargeTime;
				item._chargeTimeList = item.chargeSkillMap.Keys.ToList();
				item._chargeTimeList.Sort();
			}

		} else if (effectTypeText.Equals("change")) {
			item.effectType = EffectType.CHANGE;
			item.changeType = Utility.GetChildInt(n, "ChangeType", -1);
			item.changeSkills = new List<int>();

			var changeSkills = n.SelectNodes(".//ChangeSkill");
			for (int i = 0; i < changeSkills.Count; i++) {
				// Each ChangeSkill text is a skill ID; int.Parse throws on non-numeric text.
				item.changeSkills.Add(int.Parse(changeSkills[i].InnerText));
			}

		} else if (effectTypeText.Equals("chargestart")) {
			item.effectType = EffectType.CHARGE_START;

		} else if (effectTypeText.Equals("interaction")) {
			item.effectType = EffectType.INTERACTION;
			item.interactableTile = new List<int>();

			// Unlike the other queries, "InteractableTile" has no ".//", so it matches only direct
			// children of the skill node.
			var node = n.SelectNodes("InteractableTile");

			if (node != null) {
				for (int i = 0; i < node.Count; i++) {
					item.interactableTile.Add(int.Parse(node[i].InnerText));
				}
			}

		} else if (effectTypeText.Equals("explodemissile")) {
			item.effectType = EffectType.EXPLODE_MISSILE;
			item.shotDistance = float.Parse(Utility.GetChildText(n, "ShotDistance", "0"), CultureInfo.InvariantCulture);
			item.shotSpeed = float.Parse(Utility.GetChildText(n, "ShotSpeed", "0"), CultureInfo.InvariantCulture);
			item.explodingRange = float.Parse(Utility.GetChildText(n, "ExplodingRange", "0"), CultureInfo.InvariantCulture);

		} else if (effectTypeText.Equals("pressingeffect")) {
			item.effectType = EffectType.PRESSING_EFFECT;

		} else if (effectTypeText.Equals("shakemyplayer")) {
			item.effectType = EffectType.SHAKE_MY_PLAYER;

		} else if (effectTypeText.Equals("duration")) {
			item.effectType = EffectType.DURATION;
			item.duration = Utility.GetChildFloat(n, "Duration", -1f);

		} else if (effectTypeText.Equals("onoff")) {
			item.effectType = EffectType.ON_OFF;

		}

		// ShotRange is read for every effect type and replaces any earlier value.
		item.shotRange = float.Parse(Utility.GetChildText(n, "ShotRange", "5"), CultureInfo.InvariantCulture);
		item.shotSound = Utility.GetChildText(n, "ShotSound");
		// Only the file name without extension is kept; "Sounds/hit.wav" becomes "hit".
		if (item.shotSound != null) {
			item.shotSound = Path.GetFileNameWithoutExtension(item.shotSound);
		}
		item.soundPlayOnce = Utility.GetChildBoolean(n, "SoundPlayOnce", false);
		item.penetration = Utility.GetChildBoolean(n, "Penetration", false);
		item.explodingTime = Utility.GetChildFloat(n, "ExplodingTime", -1);
		item.explodingDamage = Utility.GetChildInt(n, "ExplodingDamage", -1);
		item.damage = Utility.GetChildInt(n, "Damage", -1);

		item.shotAreaWidth = Utility.GetChildInt(n, "ShotAreaWidth", 1);
		item.shotAreaHeight = Utility.GetChildInt(n, "ShotAreaHeight", 1);
		item.shotAreaStartPos = Utility.GetChildInt(n, "ShotAreaStartPos", 1);
		item.isCrossShotArea = Utility.GetChildBoolean(n, "IsCrossShotArea", false);

		// Each New* element takes precedence, and the older element's value, or its default, is
		// the fallback.
		item.effect = Utility.GetChildText(n, "NewEffect", Utility.GetChildText(n, "Effect"));
		item.effectTime = Utility.GetChildFloat(n, "NewEffectTime", Utility.GetChildFloat(n, "EffectTime", -1));
		item.effectRotate = Utility.GetChildBoolean(n, "EffectRotate", false);
		item.effectRotateAccordingSkill = Utility.GetChildBoolean(n, "EffectRotateAccordingSkill", false);
		item.effectX = Utility.GetChildFloat(n, "NewEffectX", Utility.GetChildFloat(n, "EffectX", -1));
		item.effectY = Utility.GetChildFloat(n, "NewEffectY", Utility.GetChildFloat(n, "EffectY", -1));
		item.effectTrigger = Utility.GetChildText(n, "EffectTrigger");
		item.effectTurning = Utility.GetChildBoolean(n, "EffectTurning");
		item.effectHasDirection = Utility.GetChildBoolean(n, "NewEffectHasDirection", Utility.GetChildBoolean(n, "EffectHasDirection"));
		item.effectOnUnit = Utility.GetChildBoolean(n, "NewEffectOnUnit", Utility.GetChildBoolean(n, "EffectOnUnit"));
		item.effectOnUnitBottom = Utility.GetChildBoolean(n, "NewEffectOnUnitBottom", Utility.GetChildBoolean(n, "EffectOnUnitBottom"));
		item.effectOnSkillBottom = Utility.GetChildBoolean(n, "EffectOnSkillBottom");
		item.effectHeight = Utility.GetChildInt(n, "NewEffectHeight", Utility.GetChildInt(n, "EffectHeight"));
		item.effectOnUsingPos = Utility.GetChildBoolean(n, "EffectOnUsingPos");
		item.effectOnObjectPos = Utility.GetChildText(n, "EffectOnObjectPos");

		item.teamColorEffect = Utility.GetChildBoolean(n, "TeamColorEffect", false);

		item.checkPeriod = Utility.GetChildFloat(n, "CheckPeriod", 0.1f);
		item.pressChargingRatio = Utility.GetChildFloat(n, "PressChargingRatio", 2f);
		item.pressFirstCost = Utility.GetChildFloat(n, "PressFirstCost", 0.1f);

		item.guageSkill = Utility.GetChildInt(n, "GuageSkill", -1);
		item.guageCost = Utility.GetChildFloat(n, "GuageCost", 0f);

		item.isStun = Utility.GetChildBoolean(n, "Stun");
		item.stunTime = Utility.GetChildFloat(n, "StunTime", -1f);
		item.selfStunTime = Utility.GetChildFloat(n, "SelfStunTime", -1f);

		item.selfSlow = Utility.GetChildInt(n, "SelfSlow", 0);
		item.selfSlowTime = Utility.GetChildFloat(n, "SelfSlowTime", -1f);

		item.summonedID = Utility.GetChildInt(n, "SummonedID", 0);

		item.canSummonDuplicatePos = Utility.GetChildBoolean(n, "CanSummonDuplicatePos", true);

		item.isDash = Utility.GetChildBoolean(n, "IsDash", false);
		item.dashInvincibleTime = Utility.GetChildFloat(n, "DashInvincibleTime", -1f);
		item.dashSpeed = Utility.GetChildFloat(n, "DashSpeedRatio", -1f);
		item.dashRange = Utility.GetChildInt(n, "DashRangeTile", -1);
		item.dashStartDelay = Utility.GetChildFloat(n, "DashStartDelay", -1f);
		item.dashFinalDelay = Utility.GetChildFloat(n, "DashFinalDelay", -1f);
		item.dashTurnBack = Utility.GetChildBoolean(n, "DashTurnBack", false);
		item.dashStartTurnBack = Utility.GetChildBoolean(n, "DashStartTurnBack", false);
		item.dashSoundOff = Utility.GetChildBoolean(n, "DashSoundOff", false);

		item.isDashAttack = Utility.GetChildBoolean(n, "IsDashAttack", false);
		item.dashAttackWidth = Utility.GetChildInt(n, "DashAttackWidth", -1);

		item.checkSize = Utility.GetChildInt(n, "CheckSize", 3);

		item.buffSkill = Utility.GetChildInt(n, "BuffSkill", -1);
		item.buffCancelSkill = Utility.GetChildInt(n, "BuffCancelSkill", -1);
		item.buffDuration = Utility.GetChildFloat(n, "BuffDuration", -1);
		item.buffMovability = Utility.GetChildBoolean(n, "BuffMovability", false);

		item.extraEffectSkill = Utility.GetChildInt(n, "ExtraEffectSkill", -1);

		item.pushSpeed = Utility.GetChildFloat(n, "PushSpeed", 0f);
		item.pushLength = Utility.GetChildInt(n, "PushLength", 1);

		item.useAttackedEffect = Utility.GetChildBoolean(n, "UseAttackedEffect", true);

		item.senderAnimatorTrigger = Utility.GetChildText(n, "SenderAnimatorTrigger");

		item.noAttackSkill = Utility.GetChildBoolean(n, "NoAttackSkill", false);

		item.notShowToMe = Utility.GetChildBoolean(n, "NotShowToMe", false);
		item.isRespawn = Utility.GetChildBoolean(n, "IsRespawn", false);

		// Each ChainSkill element's text is the target ID. Delay defaults to -1 and AtUsingPos to
		// false.
		var chainSkills = n.SelectNodes(".//ChainSkill");
		if (chainSkills != null) {
			item.chainSkills = new List<ChainSkill>();
			for (int i = 0; i < chainSkills.Count; i++) {
				var node = chainSkills[i];
				item.chainSkills.Add(new ChainSkill(int.Parse(node.InnerText), Utility.GetAttributeFloat(node, "Delay", -1), Utility.GetAttributeBool(node, "AtUsingPos", false)));
			}
		}

		// Matching is case-sensitive, unlike EffectType: "Left" gives (-1, 0) and "Up" gives (0,
		// 1). A missing value, or another value such as "left", gives (0, 0).
		var setPlayerDirection = Utility.GetChildText(n, "SetPlayerDirection");
		if (setPlayerDirection == null) {
			item.setPlayerDirection = new Vector2(0, 0);
		}	else if (setPlayerDirection.Equals("Left")) {
			item.setPlayerDirection = new Vector2(-1, 0);
		}	else if (setPlayerDirection.Equals("Right")) {
			item.setPlayerDirection = new Vector2(1, 0);
		}	else if (setPlayerDirection.Equals("Up")) {
			item.setPlayerDirection = new Vector2(0, 1);
		}	else if (setPlayerDirection.Equals("Down")) {
			item.setPlayerDirection = new Vector2(0, -1);
		}	else {
			item.setPlayerDirection = new Vector2(0, 0);
		}

		item.mustAttack = Utility.GetChildBoolean(n, "MustAttack", false);

		item.influenceSkill = Utility.GetChildInt(n, "InfluenceSkill", -1);
		// The trigger is read only for a positive influence skill; otherwise it stays null.
		if (item.influenceSkill > 0) {
			item.influenceTrigger = Utility.GetChildText(n, "InfluenceTrigger");
		}

		return item;
	}

	/**
	 * 돌분별 충전스킬 찾기
	 * @return 충전스킬 ID, 적절한 충전스킬이 없으면 -1
	*/
	public int GetChargeSkill(float chargingTime) {

		// Returns -1 for non-charge skills, and when loading built no sorted thresholds.
		if (effectType != EffectType.CHARGE || _chargeTimeList == null || _chargeTimeList.Count <= 0) {
			return -1;
		}

		float resultTime = -1;
		// Walks the ascending thresholds and keeps the last one strictly below chargingTime. With
		// [0.5, 1.5], a time of 1.0 picks 0.5 → 101 and 2.0 picks 1.5 → 102, while exactly 0.5
		// picks nothing.
		for (int i = 0; i < _chargeTimeList.Count; i++) {
			if (chargingTime > _chargeTimeList[i]) {
				resultTime = _chargeTimeList[i];
			}
			else {
				break;
			}
		}

		// When nothing was picked, resultTime stays -1. That is never a key, since kept thresholds
		// are at least 0, so -1 is returned.
		if (chargeSkillMap.ContainsKey(resultTime)) {
			return chargeSkillMap[resultTime];
		}
		return -1;
	}

	public int GetNextChangeSkill() {
		// An empty list yields -1 without moving the index.
		if (changeSkills.Count == 0) {
			return -1;
		}

		// Type 1 advances cyclically before reading, so from the starting index 0 three skills
		// come back at indices 1, 2, 0, 1 and so on. Type 2 picks a random index in [0, Count).
		// Any other type keeps the index and returns the current skill.
		switch (changeType) {
		case 1: {
			_curChangeSkillIdx = ((_curChangeSkillIdx + 1) % changeSkills.Count);
			break;
		}
		case 2: {
			_curChangeSkillIdx = UnityEngine.Random.Range(0,changeSkills.Count);
			break;
		}
		}

		return changeSkills[_curChangeSkillIdx];
	}

	public int GetCurChangeSkill() {
		// Returns -1 when the index lies past the end of the list, as with an empty list.
		if (changeSkills.Count <= _curChangeSkillIdx) {
			return -1;
		}
		return changeSkills[_curChangeSkillIdx];
	}
}
