/*
 * A grimoire entry for one customer. Start finds the grimoire panel's recipe lister and fills the
 * entry from its CustomerListElement, reading the localized name and description by reflection.
 * Middler, Lord and Royal customers stay hidden behind locked images and "?????" until their class
 * notification has been shown. A click fills the shared details area on the lister with this
 * customer.
 */
using TwoPm.TooltipDemo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class GrimoireCustomerInfo : MonoBehaviour, IPointerClickHandler
{
    public CustomerListElement customer;
    
    public int id;
    public string customerName;
    public string customerClass;
    public Image customerImage;
    public string customerDescription;
    public string localizedCustomerName;
    public string localizedCustomerDescription;
    public ScrollRect scrollView;
    public GrimoirePanelRecipeLister grimoirePanelRecipeLister;

    private void Start()
    {
        // The lister is looked up by object name, so the panel must be named "GrimoirePanel" when
        // Start runs.
        grimoirePanelRecipeLister = GameObject.Find("GrimoirePanel").GetComponent<GrimoirePanelRecipeLister>();
        FillGrimoireCustomerInfo();
    }
    
    public void FillGrimoireCustomerInfo()
    {
        this.id = customer.Id;
        this.customerName = customer.Name;
        this.customerClass = customer.Class;
        this.customerImage.sprite = customer.PortraitImage;
        this.customerDescription = customer.Description;
        // The field name is built from "Name" or "Description" plus the language suffix for the
        // current language index.
        localizedCustomerName = (string)customer.GetType().GetField("Name" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(customer);
        localizedCustomerDescription = (string)customer.GetType().GetField("Description" + LocalizationSuffixManager.Instance.AddSuffixForLocalization(GameManager.Instance.currentLanguageIndex)).GetValue(customer);
        
        // Only these three classes can be locked; any other class always shows its real portrait
        // and name.
        if ((!GameManager.Instance.didShowMiddlerNotification && customer.Class == "Middler") ||
            (!GameManager.Instance.didShowLordNotification && customer.Class == "Lord") ||
            (!GameManager.Instance.didShowRoyalNotification && customer.Class == "Royal"))
        {
            customerImage.sprite = customer.PortraitLockedImage;
            localizedCustomerName = "?????";
        }
        
        // Only the name goes into the tooltip, wrapped in a white color tag, with "/z" and
        // full-width punctuation converted.
        GetComponent<ReactToPointer>().TooltipMessage = "<color=white>" +
                                                        localizedCustomerName.Replace("/z", ",").Replace("：", ":").Replace("！", "!").Replace("？", "?").Replace("（", "(")
                                                            .Replace("）", ")").Replace("；", ";") + "</color>";
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The details area is shared by all entries, so each click overwrites it with this
        // customer.
        if (!grimoirePanelRecipeLister.grimoireCustomerDetails.activeInHierarchy)
        {
            grimoirePanelRecipeLister.grimoireCustomerDetails.SetActive(true);
        }

        // The color is set to opaque white so the chosen sprite is shown with its own colors.
        grimoirePanelRecipeLister.grimoireCustomerDetailsCustomerImage.color = Color.white;
        grimoirePanelRecipeLister.grimoireCustomerDetailsCustomerImage.sprite = customer.DetailImage;
        
        if ((!GameManager.Instance.didShowMiddlerNotification && customer.Class == "Middler") ||
            (!GameManager.Instance.didShowLordNotification && customer.Class == "Lord") ||
            (!GameManager.Instance.didShowRoyalNotification && customer.Class == "Royal"))
        {
            grimoirePanelRecipeLister.grimoireCustomerDetailsCustomerImage.sprite = customer.DetailLockedImage;
            // These writes go to this entry's own fields, so a locked entry keeps "?????" for
            // later reads.
            localizedCustomerName = "?????";
            localizedCustomerDescription = "?????";
        }
        
        // The same punctuation conversion as the tooltip is applied to the details name and
        // description.
        grimoirePanelRecipeLister.grimoireCustomerDetailsCustomerNameText.text = localizedCustomerName.Replace("/z", ",").Replace("：", ":").Replace("！", "!")
            .Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
        grimoirePanelRecipeLister.grimoireCustomerDetailsCustomerDescriptionText.text = localizedCustomerDescription.Replace("/z", ",").Replace("：", ":").Replace("！", "!")
            .Replace("？", "?").Replace("（", "(").Replace("）", ")").Replace("；", ";");
    }
}
