/*
 * Keeps the customer rows in an asset that Sync refreshes through ReadGoogleSheets.FillData using
 * sheetId and gId. Entries can be looked up singly by Id or gathered by their Class string. The
 * callback replaces the whole list, so both lookups see only the latest sheet result.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

[CreateAssetMenu(fileName = "CustomerList", menuName = "CustomerList")]
public class CustomerList : ScriptableObject
{
    public string sheetId;
    public string gId;
    public List<CustomerListElement> customerListElements;

    [ContextMenu("Sync")]
    public void Sync()
    {
        ReadGoogleSheets.FillData<CustomerListElement>(sheetId, gId, list => {customerListElements = list;});
    }

    public CustomerListElement GetCustomerListElementById(int id)
    {
        // Returns the first entry with a matching Id in list order, or null when there is none.
        return customerListElements.Where(CustomerListElement => CustomerListElement.Id == id).FirstOrDefault();
    }

    public List<CustomerListElement> GetCustomerListElementsByClass(string customerClass)
    {
        // Class must equal customerClass exactly, case included. The result is a new list that is
        // empty when nothing matches, and a null argument matches entries whose Class is null.
        return customerListElements.Where(CustomerListElement => CustomerListElement.Class == customerClass).ToList();
    }
}

[Serializable]
public class CustomerListElement
{
    public int Id;
    public string Name;
    public string Class;
    public Sprite PortraitImage;
    public Sprite DetailImage;
    public Sprite PortraitLockedImage;
    public Sprite DetailLockedImage;
    public string Description;
    public string Name_SC;
    public string Description_SC;
    public string Name_TC;
    public string Description_TC;
    public string Name_J;
    public string Description_J;
    public string Name_K;
    public string Description_K;
    public string Name_TR;
    public string Description_TR;
    public string Name_G;
    public string Description_G;
    public string Name_S;
    public string Description_S;
    public string Name_F;
    public string Description_F;
    public string Name_P;
    public string Description_P;
    public string Name_R;
    public string Description_R;
    public string Name_PL;
    public string Description_PL;
}
