/*
 * Lets the player drag a customer item onto a magic circle in the enchantment minigame, then
 * either locks it there and starts the next stage or sends it back to its spawn point. Unity's
 * event system calls OnBeginDrag, OnDrag and OnPointerUp in turn. Meanwhile the 2D trigger
 * callbacks keep onSnapTarget current while the item's collider overlaps the snap target.
 * OnPointerUp uses that flag and isPlaced to choose a branch, and the placing branch runs its
 * later steps in LeanTween completion callbacks.
 */
using System.Linq;
using Coffee.UIEffects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CustomerItemInfo : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler, IBeginDragHandler
{
	public CustomerItem customerItem;
	public int id;
	public string type;
	public string customerItemName;
	public string localizedCustomerItemName;
	public string localizedCustomerItemDescription;
	public Image customerItemImage;
	/// <summary>
	/// Set and cleared by the trigger callbacks but read only on pointer release, so only the
	/// overlap at the moment of release counts.
	/// </summary>
	public bool onSnapTarget;
	public bool isDraggable = true;
	/// <summary>
	/// Once true, pointer releases do nothing, so the placement sequence runs at most once per
	/// item.
	/// </summary>
	public bool isPlaced;

	private void Start()
	{
		FillCustomerItemInfo();
	}

	/// <summary>
	/// Copies id, type, name and sprite from customerItem, which must be assigned before Start
	/// runs; the localized fields are not set here.
	/// </summary>
	public void FillCustomerItemInfo()
	{
		id = customerItem.Id;
		type = customerItem.Type;
		customerItemName = customerItem.Name;
		customerItemImage.sprite = customerItem.EnchantmentImage;
	}

	public void OnDrag(PointerEventData eventData)
	{
		// Only move the prefab if draggable
		if (isDraggable)
		{
			// Moves in screen space: the item's position is projected to the screen, shifted by
			// this frame's pointer delta in pixels, then projected back, so the item follows the
			// pointer under Camera.main.
			Vector3 cursorScreenPos = Camera.main.WorldToScreenPoint(transform.position);
			cursorScreenPos.x += eventData.delta.x;
			cursorScreenPos.y += eventData.delta.y;
			transform.position = Camera.main.ScreenToWorldPoint(cursorScreenPos);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (onSnapTarget && !isPlaced)
		{
			isPlaced = true;
			isDraggable = false;
			// Turning off raycasts on the three ingredient boxes stops them receiving pointer
			// input once an item is placed.
			GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().odditiesBox.GetComponent<Image>().raycastTarget = false;
			GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().mineralsBox.GetComponent<Image>().raycastTarget = false;
			GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().plantsBox.GetComponent<Image>().raycastTarget = false;

			//Show magic circle images with leantween alpha
			LeanTween.alphaCanvas(GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().curseIdol.GetComponent<CanvasGroup>(), 1f, 0.25f).setOnComplete(() =>
			{
				GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().curseIdol.GetComponent<Image>().raycastTarget = true;
			});
			LeanTween.alphaCanvas(GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().charmIdol.GetComponent<CanvasGroup>(), 1f, 0.25f).setOnComplete(() =>
			{
				GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().charmIdol.GetComponent<Image>().raycastTarget = true;
			});

			LeanTween.move(gameObject, GameObject.Find("MagicCircleSnapTarget").transform.position, 0.25f).setOnComplete(() =>
			{
				transform.SetParent(GameObject.Find("MagicCircleSnapTarget").transform);

				foreach (var item in GameObject.FindGameObjectsWithTag("IncenseBurner"))
				{
					// Burners with no child are skipped; for the rest, the first child's UIEffect
					// and UIEffectTweener are switched on.
					if (item.transform.childCount != 0)
					{
						item.transform.GetChild(0).GetComponent<UIEffect>().enabled = true;
						item.transform.GetChild(0).GetComponent<UIEffectTweener>().enabled = true;
					}
				}

				// Picks the rune shape prefab whose name equals the selected recipe's name and
				// instantiates it under the minigame panel, starting fully transparent so it can
				// fade in; the path tracer is created only after that fade completes.
				GameObject runeShapePanel = Instantiate(GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().runeShapePrefabs.Where(rune => rune.name == GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Name).FirstOrDefault(), GameObject.Find("MinigamePanel(Clone)").transform);
				runeShapePanel.GetComponent<CanvasGroup>().alpha = 0;
				LeanTween.alphaCanvas(runeShapePanel.GetComponent<CanvasGroup>(), 1f, 0.25f).setOnComplete(() =>
				{
					GameObject pathTracer = Instantiate(GameManager.Instance.pathTracerPrefab, GameObject.Find("MinigamePanel(Clone)").transform);
					pathTracer.GetComponent<CanvasGroup>().alpha = 0;
					LeanTween.alphaCanvas(pathTracer.GetComponent<CanvasGroup>(), 1f, 0.25f);
				});
				GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().CheckRecipeAccuracy();

				// Each automation button appears only when its unlockable id is unlocked and the
				// selected recipe type matches: Curse for one button, Charm for the other.
				if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100303) && GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Curse")
				{
					GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().automationButtonCurse.SetActive(true);
					LeanTween.alphaCanvas(GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().automationButtonCurse.GetComponent<CanvasGroup>(), 1f, 0.25f);
				}
				if (UnlockablesManager.Instance.unlockedUnlockables.Contains(100503) && GameManager.Instance.recipes.GetRecipeById(GameManager.Instance.selectedRecipeId).Type == "Charm")
				{
					GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().automationButtonCharm.SetActive(true);
					LeanTween.alphaCanvas(GameObject.Find("Enchantment Minigame(Clone)").GetComponent<EnchantmentMinigameManager>().automationButtonCharm.GetComponent<CanvasGroup>(), 1f, 0.25f);
				}
			});
		}
		else if (!isPlaced)
		{
			LeanTween.move(gameObject, GameObject.Find("CustomerItemSpawnPoint").transform.position, 0.25f).setOnComplete(() =>
			{
				transform.SetParent(GameObject.Find("CustomerItemSpawnPoint").transform);
			});
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{

	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("MagicCircleSnapTarget"))
		{
			onSnapTarget = true;
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		if (other.CompareTag("MagicCircleSnapTarget"))
		{
			onSnapTarget = false;
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		// Reparenting to the minigame root and moving to the last sibling draws the item above the
		// other UI while it is dragged.
		transform.SetParent(GameObject.Find("Enchantment Minigame(Clone)").transform);
		transform.SetAsLastSibling();
	}
}
