/*
 * Animates, voices and speaks for the farm dog building. Activate fills injected fields, caches
 * the Animator, precomputes state-name hashes and a table from state hash to sound key, and
 * subscribes this object to the graphics' state enter and exit broadcasts. Public Start and Set
 * methods drive the Animator through triggers and integer parameters, and may store a completion
 * callback. OnStateExited runs that callback once its animation state is left, while
 * OnStateEntered plays the state's sound and moves the thorn child along. Dialog calls go to a
 * child dialog controller, and a coroutine reports the dog's camera visibility to the trigger
 * system every 3 seconds.
 */
using Discord;
using DG.Tweening;
using ValroNex.Audio;
using ValroNex.Common;
using ValroNex.DailyQuests;
using ValroNex.Farm.Camera;
using ValroNex.Farm.Info;
using ValroNex.Farm.UI.Dog;
using ValroNex.GameObjectPooling;
using ValroNex.Saga;
using ValroNex.Triggers;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityDI;
using UnityEngine;

namespace ValroNex.Farm.MapObjects.Buildings
{
	public class DogBuildingView : BuildingView, PooledObject, StateReporter.IStateEnterHandler
	{
		/// <summary>
		/// Values are written to the "DQ_State" integer, or the name with a "DQ_" prefix is played
		/// directly. For example, Digging played instantly starts "DQ_Digging", the state whose
		/// exit fires the daily quest digging callback.
		/// </summary>
		public enum DailyQuestAnimation
		{
			CollectingRewards = 2,
			Happy = 3,
			HappyBark = 4,
			Bark = 5,
			Tap1 = 10,
			Tap2 = 11,
			Tap3 = 12,
			Enter1 = 20,
			Enter2 = 21,
			EnterWithQuest = 22,
			Digging = 30
		}

		/// <summary>
		/// Catching1 is 10, so the implicit values that follow are 11 and 12. StartCatching
		/// resolves these by name.
		/// </summary>
		public enum DailyBonusAnimation
		{
			Catching1 = 10,
			Catching2,
			Catching3
		}

		[DependencyAttribute]
		protected Reference<CameraController> cameraController;

		[DependencyAttribute]
		protected DailyQuestController dailyQuestController;

		[DependencyAttribute]
		protected AudioManager audioManager;

		/// <summary>
		/// Each dialog method tests this with Unity's bool conversion, so the method does nothing
		/// when no dialog controller child exists.
		/// </summary>
		[GetComponentInChildren]
		protected DogDialogController dialog;

		[DependencyAttribute]
		protected SagaInfo sagaInfo;

		[DependencyAttribute]
		protected PlacementIntegrator placement;

		/// <summary>
		/// Set by Start; HidePopup restarts the polling coroutine only when this handle has been
		/// assigned.
		/// </summary>
		private Coroutine cameraCheckerCoroutine;

		private Animator animator;

		/// <summary>
		/// Completion callbacks start as empty delegates so they can be invoked with no setup. The
		/// Start and Set methods overwrite them, possibly with null, which is why OnStateExited
		/// checks each one before calling it.
		/// </summary>
		private System.Action OnMeetingFinish = delegate
		{
		};

		/// <summary>
		/// Hashes of Meeting1 through Meeting6; the list's count also bounds the random meeting
		/// index.
		/// </summary>
		private List<int> MeetingStatesHashes;

		private System.Action OnFirstPawFreeFinish = delegate
		{
		};

		private int FirstPawFreeStateHash;

		private System.Action OnSecondPawFreeFinish = delegate
		{
		};

		private int SecondPawFreeStateHash;

		/// <summary>
		/// Hashes of Static1 to Static3; leaving any of them picks a new random idle State.
		/// </summary>
		private List<int> StaticHashes = new List<int>();

		private int InBranchStatic1StateHash;

		private int InBranchStatic2StateHash;

		private System.Action OnDailyBonusDiggingFinish = delegate
		{
		};

		private int DailyBonusDiggingStateHash;

		private System.Action OnDailyQuestDiggingFinish = delegate
		{
		};

		private int DailyQuestDiggingStateHash;

		private ThornBuildingView startGameThorn;

		private DogBuildingShadow shadow;

		private AudioVolumeHandler volumeHandler;

		private DogBuildingReplacer replacer;

		/// <summary>
		/// Built by SetSfx; maps the hash of an animator state to the sound played when that state
		/// is entered.
		/// </summary>
		private Dictionary<int, string> sfxAnimations;

		public Vector3 LockCenterOffset => new Vector3(-1.46601f, -1.2205f, 0.7f);

		public string ClickPhrase
		{
			get;
			set;
		}

		/// <summary>
		/// BuildUp runs first so injected and child-component fields are filled before
		/// base.Activate and the lookups below use them.
		/// </summary>
		public override void Activate(BuildingController controller)
		{
			BuildUp();
			base.Activate(controller);
			animator = ((Graphics != null) ? Graphics.Animator : null);
			InitHashes();
			startGameThorn = GetComponentInChildren<ThornBuildingView>();
			shadow = GetComponentInChildren<DogBuildingShadow>();
			volumeHandler = GetComponentInChildren<AudioVolumeHandler>();
			// Routes the graphics' state enter and exit broadcasts to this object, which is what
			// drives OnStateEntered and OnStateExited.
			Graphics.GetComponent<StateReporterEventBroadcaster>().AddObjectBroadcastTo(gameObject);
			replacer = GetComponentInChildren<DogBuildingReplacer>();
			// Must follow the volumeHandler lookup, because SetSfx passes every clip key to it.
			SetSfx();
		}

		/// <summary>
		/// Hashes come from Animator.StringToHash, so they compare directly with the state hashes
		/// reported on enter and exit.
		/// </summary>
		private void InitHashes()
		{
			InBranchStatic1StateHash = Animator.StringToHash("InBranchStatic1");
			InBranchStatic2StateHash = Animator.StringToHash("InBranchStatic2");
			FirstPawFreeStateHash = Animator.StringToHash("FirstPawFree");
			SecondPawFreeStateHash = Animator.StringToHash("SecondPawFree");
			MeetingStatesHashes = new List<int>();
			for (int i = 1; i <= 6; i++)
			{
				MeetingStatesHashes.Add(Animator.StringToHash("Meeting" + i));
			}
			StaticHashes.Add(Animator.StringToHash("Static1"));
			StaticHashes.Add(Animator.StringToHash("Static2"));
			StaticHashes.Add(Animator.StringToHash("Static3"));
			DailyBonusDiggingStateHash = Animator.StringToHash("Digging");
			DailyQuestDiggingStateHash = Animator.StringToHash("DQ_Digging");
		}

		private void SetSfx()
		{
			sfxAnimations = new Dictionary<int, string>
			{
				{
					Animator.StringToHash("BarkingStart"),
					"farm_dog_bark"
				},
				{
					Animator.StringToHash("DQ_Bark"),
					"farm_dog_barking"
				},
				{
					Animator.StringToHash("Catching1"),
					"farm_dog_db_catching_1"
				},
				{
					Animator.StringToHash("Catching2"),
					"farm_dog_db_catching_2"
				},
				{
					Animator.StringToHash("Catching3"),
					"farm_dog_db_catching_3"
				},
				{
					Animator.StringToHash("Digging"),
					"farm_dog_db_digging"
				},
				{
					Animator.StringToHash("DQ_Digging"),
					"farm_dog_db_digging"
				},
				{
					Animator.StringToHash("Meeting1"),
					"farm_dog_db_meeting_1"
				},
				{
					Animator.StringToHash("Meeting2"),
					"farm_dog_db_meeting_2"
				},
				{
					Animator.StringToHash("Meeting3"),
					"farm_dog_db_meeting_3"
				},
				{
					Animator.StringToHash("DQ_CollectingRewards"),
					"farm_dog_dq_collectingrewards"
				},
				{
					Animator.StringToHash("DQ_EnterWithQuest"),
					"farm_dog_dq_enterwithquest"
				},
				{
					Animator.StringToHash("Static2"),
					"farm_dog_static_2"
				},
				{
					Animator.StringToHash("Static5"),
					"farm_dog_static_5"
				}
			};
			// Values includes one entry per state, so a key shared by two states, such as the
			// digging clip, is passed twice.
			volumeHandler.AddClipKeys(sfxAnimations.Values.ToList());
		}

		/// <summary>
		/// With ClickPhrase set, the dog says it and HidePopup runs after 4 seconds. Otherwise the
		/// daily quest controller locks onto the dog house with a fixed offset, a value of 15 and
		/// an empty callback.
		/// </summary>
		public override void PlayClickAction(System.Action onComplete = null, System.Action onStart = null)
		{
			if (ClickPhrase != null)
			{
				Say(ClickPhrase);
				DoAfterDelay(4f, delegate
				{
					HidePopup();
				});
			}
			else
			{
				dailyQuestController.LockOnDogHouse(false, true, new Vector3(-0.42f, -2.5f, 0f), 15f, delegate
				{
				}, true, false);
			}
		}

		public void StartBarking()
		{
			animator.SetTrigger("Barking");
		}

		/// <summary>
		/// The two in-branch idle states move the thorn's AfterFirstClick value to 1 or 2. Entering
		/// StaticMeeting5 hides the shadow, and leaving it shows the shadow again. The sound lookup
		/// runs for every state.
		/// </summary>
		public override void OnStateEntered(int nameHash)
		{
			if (nameHash == InBranchStatic1StateHash)
			{
				startGameThorn.AfterFirstClick(1);
			}
			else if (nameHash == InBranchStatic2StateHash)
			{
				startGameThorn.AfterFirstClick(2);
			}
			else if (nameHash == Animator.StringToHash("StaticMeeting5") && (bool)shadow)
			{
				shadow.gameObject.SetActive(value: false);
			}
			CheckAnimationSfx(nameHash);
		}

		/// <summary>
		/// Every mapped clip is stopped first, so at most one of this table's clips plays at a
		/// time.
		/// </summary>
		private void CheckAnimationSfx(int nameHash)
		{
			if (sfxAnimations.ContainsKey(nameHash))
			{
				StopAllSounds();
				audioManager.PlaySound(sfxAnimations[nameHash], false, base.gameObject);
			}
		}

		private void StopAllSounds()
		{
			foreach (string sound in sfxAnimations.Values.ToList())
			{
				audioManager.StopSound(sound, null);
			}
		}

		/// <summary>
		/// At most one callback fires per exit, chosen by the state that was left.
		/// </summary>
		public override void OnStateExited(int stateHash)
		{
			if (MeetingStatesHashes.Contains(stateHash))
			{
				if (OnMeetingFinish != null)
				{
					OnMeetingFinish();
				}
			}
			else if (stateHash == FirstPawFreeStateHash)
			{
				if (OnFirstPawFreeFinish != null)
				{
					OnFirstPawFreeFinish();
				}
			}
			else if (stateHash == SecondPawFreeStateHash)
			{
				if (OnSecondPawFreeFinish != null)
				{
					OnSecondPawFreeFinish();
				}
			}
			else if (stateHash == DailyBonusDiggingStateHash)
			{
				if (OnDailyBonusDiggingFinish != null)
				{
					OnDailyBonusDiggingFinish();
				}
			}
			else if (stateHash == DailyQuestDiggingStateHash)
			{
				if (OnDailyQuestDiggingFinish != null)
				{
					OnDailyQuestDiggingFinish();
				}
			}
			else if (stateHash == Animator.StringToHash("StaticMeeting5") && (bool)shadow)
			{
				shadow.gameObject.SetActive(value: true);
			}
			// Leaving an idle state picks State 1, 2 or 3 for the next idle, since the integer
			// Random.Range excludes 4. Leaving any other state clears DQ_State and DB_State, so
			// those integers act as one-shot requests.
			if (StaticHashes.Contains(stateHash))
			{
				animator.SetInteger("State", UnityEngine.Random.Range(1, 4));
			}
			else
			{
				animator.SetInteger("DQ_State", 0);
				animator.SetInteger("DB_State", 0);
			}
		}

		private void Start()
		{
			cameraCheckerCoroutine = StartCoroutine(CheckIfInCamera());
		}

		public void Say(string text, float scale = 1f, float offset_y = 0f)
		{
			if ((bool)dialog)
			{
				dialog.ShowDialog(Type.Simple, new SimpleDialog(text, scale, offset_y, null));
			}
		}

		/// <summary>
		/// StopAllCoroutines also ends the visibility poll, so the poll is restarted here. This
		/// happens only if it had been started and the object is active, which StartCoroutine
		/// requires.
		/// </summary>
		public void HidePopup()
		{
			StopAllCoroutines();
			if (cameraCheckerCoroutine != null && isActiveAndEnabled)
			{
				cameraCheckerCoroutine = StartCoroutine(CheckIfInCamera());
			}
			if ((bool)dialog)
			{
				dialog.HideDialog(Type.Simple, null);
			}
		}

		/// <summary>
		/// The trigger event is sent even when no dialog controller exists.
		/// </summary>
		public void AskForNewAnimal(System.Action onShown = null)
		{
			triggerSystem.NotifyEventHappened(TriggerEvents.ask_for_new_animal, 1);
			if ((bool)dialog)
			{
				dialog.ShowDialog(Type.NewAnimals, new NewAnimalsDialog(onShown));
			}
		}

		public void HideNewAnimalDialog()
		{
			if ((bool)dialog)
			{
				dialog.HideDialog(Type.NewAnimals, null);
			}
		}

		public void ShowIconBubble(Icon type, Priority priority)
		{
			if ((bool)dialog)
			{
				dialog.ShowDialog(Type.IconBubble, new IconBubbleDialog(type, priority, null));
			}
		}

		public void HideIconBubble()
		{
			if ((bool)dialog)
			{
				dialog.HideDialog(Type.IconBubble, null);
			}
		}

		public void ChangeAllowingState(Type dialogType, bool value)
		{
			if ((bool)dialog)
			{
				dialog.ChangeAllowingState(dialogType, value);
			}
		}

		public void ChangeDialogVisible(bool value)
		{
			if ((bool)dialog)
			{
				// Hiding moves the dialog and all its children to the InvisibleByCamera layer;
				// showing moves them back to Default.
				int layer = (!value) ? LayerMask.NameToLayer("InvisibleByCamera") : LayerMask.NameToLayer("Default");
				Tools.SetLayerRecursively(dialog.gameObject, layer);
			}
		}

		/// <summary>
		/// Runs forever at 3-second steps. While ProceedLevel is 5 or lower, nothing is reported
		/// and dog_in_camera keeps its last value.
		/// </summary>
		private IEnumerator CheckIfInCamera()
		{
			while (true)
			{
				yield return new WaitForSeconds(3f);
				if (sagaInfo.ProceedLevel > 5)
				{
					bool state = cameraController.Value.IsInCamera(base.transform.position);
					triggerSystem.SetBoolParameter(TriggerBoolParameters.dog_in_camera, state);
				}
			}
		}

		/// <summary>
		/// An index of 0 means a random meeting other than the last one played. State is reset to 0
		/// before the trigger, and the chosen index is saved so the next random pick avoids it.
		/// </summary>
		public void StartMeeting(System.Action onMeetingFinish = null, int concreteAnimationIndex = 0)
		{
			int meetingAnimIndex = (concreteAnimationIndex == 0) ? GetMeetingAnimIndex() : concreteAnimationIndex;
			animator.SetInteger("State", 0);
			animator.SetInteger("Meeting", meetingAnimIndex);
			animator.SetTrigger("StartMeeting");
			OnMeetingFinish = onMeetingFinish;
			triggerSystem.SetIntParameter(TriggerIntParameters.last_dog_meeting_anim, meetingAnimIndex);
		}

		/// <summary>
		/// Builds the candidates 1 to 6 minus the last index used. If the last index is 3, the list
		/// is [1,2,4,5,6]; if it is 0 or out of range, all six are candidates. Random.Range(0,
		/// Count) excludes Count, so any element can be picked.
		/// </summary>
		private int GetMeetingAnimIndex()
		{
			List<int> list = new List<int>();
			for (int i = 1; i <= MeetingStatesHashes.Count; i++)
			{
				if (i != triggerSystem.GetIntParameter(TriggerIntParameters.last_dog_meeting_anim))
				{
					list.Add(i);
				}
			}
			return list[UnityEngine.Random.Range(0, list.Count)];
		}

		public void StartMeetingActive()
		{
			animator.SetTrigger("StartMeetingActive");
		}

		/// <summary>
		/// The integer Random.Range(1, 4) yields 1, 2 or 3.
		/// </summary>
		public void StartStatic()
		{
			animator.SetTrigger("Blend");
			animator.SetInteger("State", UnityEngine.Random.Range(1, 4));
		}

		public void StartInBranchesAnim()
		{
			replacer.OnGameStart();
			animator.SetTrigger("InBranches");
		}

		public void StartInBranchesLookAnim()
		{
			animator.SetTrigger("LookInBranches");
		}

		/// <summary>
		/// While FirstPawFree is already playing, the call is ignored completely. The earlier
		/// callback is kept, and the thorn and sound are not replayed.
		/// </summary>
		public void SetFirstPawFree(System.Action onFinish = null)
		{
			if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash != FirstPawFreeStateHash)
			{
				OnFirstPawFreeFinish = onFinish;
				animator.SetTrigger("FirstPawFree");
				startGameThorn.FirstClick();
				audioManager.PlaySound("farm_dog_release_1", false, null);
			}
		}

		public void SetSecondPawFree(System.Action onSecondPawFreeFinish = null)
		{
			if (animator.GetCurrentAnimatorStateInfo(0).shortNameHash != SecondPawFreeStateHash)
			{
				OnSecondPawFreeFinish = onSecondPawFreeFinish;
				animator.SetTrigger("SecondPawFree");
				startGameThorn.SecondClick();
				audioManager.PlaySound("farm_dog_release_2", false, null);
			}
		}

		public void StartDailyQuests()
		{
			animator.SetTrigger("DailyQuest");
		}

		/// <summary>
		/// Played instantly, the state named "DQ_" plus the enum name starts without transitions.
		/// Otherwise the integer is set and the controller's transitions respond to it.
		/// </summary>
		public void SetDailyQuestAnimation(DailyQuestAnimation animation, bool instantly = false)
		{
			if (instantly)
			{
				animator.Play("DQ_" + animation);
			}
			else
			{
				animator.SetInteger("DQ_State", (int)animation);
			}
		}

		public void StartDailyBonus()
		{
			animator.SetTrigger("DailyBonus");
			placement.LogPlacement(KontagentIntegrator.Placement_DailyBonus);
		}

		/// <summary>
		/// Enum.Parse maps index 1 to 10, 2 to 11 and 3 to 12; any other index throws
		/// ArgumentException.
		/// </summary>
		public void StartCatching(int index)
		{
			animator.SetInteger("DB_State", (int)System.Enum.Parse(typeof(DailyBonusAnimation), "Catching" + index));
		}

		public void StartDailyBonusDigging(System.Action onFinish)
		{
			OnDailyBonusDiggingFinish = onFinish;
			animator.SetTrigger("DB_Digging");
		}

		/// <summary>
		/// Digging is played instantly as "DQ_Digging", and leaving that state invokes onFinish.
		/// </summary>
		public void StartDailyQuestDigging(System.Action onFinish)
		{
			OnDailyQuestDiggingFinish = onFinish;
			SetDailyQuestAnimation(DailyQuestAnimation.Digging, instantly: true);
		}
	}
}
