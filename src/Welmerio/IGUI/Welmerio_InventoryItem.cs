using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Welmerio.System;
using Welmerio.Player;
using Welmerio.Interaction;
using Welmerio.Puzzles;

namespace Welmerio.IGUI
{
	/// <summary>
	/// One slot of the inventory panels, shown only while the profile holds its object (Id) or
	/// page (PageId). Selected, it shows the item's name and description; clicked, it reads its
	/// page, or uses its object on what the player stands at: the charger, a locked door, a wall
	/// painting frame or a puzzle.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class Welmerio_InventoryItem : MonoBehaviour, ISelectHandler, IDeselectHandler, IPointerEnterHandler, IPointerExitHandler
	{
		[Header("Item")]
		public Welmerio_Object.Id Id = Welmerio_Object.Id.None;
		/// <summary>
		/// The page's Id in the language file's IPages; -1 marks an object slot.
		/// </summary>
		public int PageId = -1;
		public Sprite Texture;
		public GameObject UI3DPrefab;

		[Header("Icon")]
		public Image Icon;

		private Image background;
		private Welmerio_Inventory inventory;

		void Start()
		{
			inventory = Welmerio_Inventory.Instance;
			background = this.gameObject.GetComponent<Image>();
			this.gameObject.GetComponent<Button>().onClick.AddListener(_onClick);

			if (inventory != null)
			{
				setColors(inventory.NormalBtnColor, inventory.NormalImageColor);
			}
		}

		#region Inventory

		/// <summary>
		/// Pages count once collected; objects only while they are at the inventory.
		/// </summary>
		public bool CheckIfHasItem()
		{
			Welmerio_ProfileManager profile = Welmerio_ProfileManager.Instance;

			if (profile == null || profile.CurrentProfile == null)
				return false;

			if (PageId > -1)
				return profile.CollectedPage(PageId);

			if (Id <= Welmerio_Object.Id.None)
				return false;

			return profile.IsObjectAtInventory(Id);
		}

		/// <summary>
		/// Called by the inventory on "UI-INSPECT": the 3D model turns in the item message.
		/// </summary>
		public void _onInspect()
		{
			if (UI3DPrefab == null || Welmerio_UI3DItem.Instance == null || Welmerio_Message.Instance == null)
				return;

			string title;
			string desc;
			getTexts(out title, out desc);

			Welmerio_UI3DItem.Instance.RenderCollectedObject(UI3DPrefab, true);
			Welmerio_Message.Instance.ShowMessage(title, null, false, Id);
		}

		/// <summary>
		/// The Button's click, by mouse or by submit. Ignored while the inventory fades or a
		/// message is open.
		/// </summary>
		public void _onClick()
		{
			inventory = Welmerio_Inventory.Instance;

			if (inventory == null || !inventory.CanControll || Welmerio_Message.Instance.IsVisible)
				return;

			if (PageId > -1)
			{
				readPage();
				return;
			}

			if (useItem())
			{
				AkSoundEngine.PostEvent("play_sx_ui_click", this.gameObject);
				inventory.HideInventory();
			}
			else
			{
				AkSoundEngine.PostEvent("play_sx_ui_negative", this.gameObject);
				inventory.ShowMessageAfterClick(Welmerio_SystemManager.Instance.LanguageDefinition.Game_Instructions.CantUseItRightNow);
			}
		}

		#endregion

		#region Selection

		/// <summary>
		/// Also called with null by the inventory to restore the last selection; that call makes
		/// no sound.
		/// </summary>
		public void OnSelect(BaseEventData eventData)
		{
			inventory = Welmerio_Inventory.Instance;

			if (inventory == null)
				return;

			string title;
			string desc;
			getTexts(out title, out desc);

			inventory.SetLastSelected(this);
			inventory.HideUsageMessage();
			inventory.ShowObjectInfo(this, title, desc);
			setColors(inventory.SelectedBtnColor, inventory.SelectedImageColor);

			if (eventData != null)
			{
				AkSoundEngine.PostEvent("play_sx_ui_hover", this.gameObject);
			}
		}

		public void OnDeselect(BaseEventData eventData)
		{
			if (inventory != null)
			{
				setColors(inventory.NormalBtnColor, inventory.NormalImageColor);
			}
		}

		/// <summary>
		/// The mouse selects what it is over, as the pad does by moving.
		/// </summary>
		public void OnPointerEnter(PointerEventData eventData)
		{
			if (Welmerio_Inventory.Instance == null || !Welmerio_Inventory.Instance.CanControll)
				return;

			if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject != this.gameObject)
			{
				EventSystem.current.SetSelectedGameObject(this.gameObject);
			}
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			if (Welmerio_Inventory.Instance != null)
			{
				Welmerio_Inventory.Instance.HideObjectInfo();
			}
		}

		#endregion

		#region Use

		/// <summary>
		/// The page opens over the inventory. ReadPage comes after ShowPageContent, whose
		/// fade-in turns the inventory back on at once.
		/// </summary>
		private void readPage()
		{
			AkSoundEngine.PostEvent("play_sx_ui_click", this.gameObject);
			Welmerio_Message.Instance.ShowPageContent(PageId.ToString(), Texture);
			inventory.ReadPage();
		}

		/// <summary>
		/// Targets are tried in the order the player's Interact tries them; the first that takes
		/// the object wins.
		/// </summary>
		private bool useItem()
		{
			Welmerio_PlayerControl player = Welmerio_PlayerControl.Instance;

			if (player == null || Id <= Welmerio_Object.Id.None)
				return false;

			if (useOnCharger(player))
				return true;

			if (useOnDoor(player))
				return true;

			if (useOnPaintingFrame(player))
				return true;

			return useOnPuzzle(player);
		}

		/// <summary>
		/// The charger plugs in and starts charging; it takes itself out of the inventory.
		/// </summary>
		private bool useOnCharger(Welmerio_PlayerControl player)
		{
			Welmerio_Charger charger = Welmerio_Charger.Instance;

			if (!player.PStates.CanInteractWithCharger || charger == null)
				return false;

			if (Id == Welmerio_Object.Id.BatteryCharger && !charger.IsChargerOnTheJack)
			{
				charger.PutCharger();
				return true;
			}

			if (Id == Welmerio_Object.Id.Battery && charger.IsChargerOnTheJack)
			{
				charger.PutBatteries();
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only the door's own key opens it; the door takes the key out of the inventory.
		/// </summary>
		private bool useOnDoor(Welmerio_PlayerControl player)
		{
			Welmerio_Door door = player.PActions.GetDoorToOpen();

			if (door == null || !door.IsLocked || door.LockedBy != Welmerio_Door.LockMode.Key)
				return false;

			if (!door.IsTheSameKey(Id))
				return false;

			door.UnlockDoorWithKey(Id);
			return true;
		}

		/// <summary>
		/// FlowerPainting1 to 4 hang as frame ids "1" to "4"; the frame takes the painting out of
		/// the inventory.
		/// </summary>
		private bool useOnPaintingFrame(Welmerio_PlayerControl player)
		{
			if (!player.PStates.CanIntercatWithPaintWall)
				return false;

			Welmerio_WallPaintingFrame frame = player.PActions.GetPaintingFrameInteraction();

			if (frame == null || frame.IsOnTheWall)
				return false;

			if (frame.PuzzleInstance != null && frame.PuzzleInstance.Solved)
				return false;

			if (Id < Welmerio_Object.Id.FlowerPainting1 || Id > Welmerio_Object.Id.FlowerPainting4)
				return false;

			int painting = (int)Id - (int)Welmerio_Object.Id.FlowerPainting1 + 1;
			player.PActions.PutPaintingOnTheWall(painting.ToString());
			return true;
		}

		/// <summary>
		/// The puzzles place what they take but leave the inventory alone, so one is used here;
		/// a puzzle that gives it back puts it in again.
		/// </summary>
		private bool useOnPuzzle(Welmerio_PlayerControl player)
		{
			Welmerio_Puzzle puzzle = player.PActions.GetPuzzleObj;

			if (puzzle == null || puzzle.Solved)
				return false;

			if (!puzzle.AddObject(Id))
				return false;

			Welmerio_ProfileManager.Instance.UseObject(Id);
			return true;
		}

		#endregion

		#region Texts

		/// <summary>
		/// Objects read their name and description from Object_Names by Id, pages their title
		/// from IPages.
		/// </summary>
		private void getTexts(out string title, out string desc)
		{
			title = string.Empty;
			desc = string.Empty;

			if (Welmerio_SystemManager.Instance == null || Welmerio_SystemManager.Instance.LanguageDefinition == null)
				return;

			Welmerio_LanguageDefinition lang = Welmerio_SystemManager.Instance.LanguageDefinition;

			if (PageId > -1)
			{
				if (lang.IPages == null || lang.IPages.Pages == null)
					return;

				string pageId = PageId.ToString();
				for (int i = 0; i < lang.IPages.Pages.Length; i++)
				{
					if (lang.IPages.Pages[i].Id == pageId)
					{
						title = lang.IPages.Pages[i].Title;
						return;
					}
				}
				return;
			}

			if (lang.Object_Names == null || lang.Object_Names.Objects == null)
				return;

			int index = (int)Id;
			if (index >= 0 && index < lang.Object_Names.Objects.Length)
			{
				title = lang.Object_Names.Objects[index].Title;
				desc = lang.Object_Names.Objects[index].Text;
			}
		}

		private void setColors(Color btnColor, Color imageColor)
		{
			if (background != null)
				background.color = btnColor;

			if (Icon != null)
				Icon.color = imageColor;
		}

		#endregion
	}
}
