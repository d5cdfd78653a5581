/*
 * Keeps a serializable list of item records, which SaveData uses for unlocked items and the three
 * challenge stages. The XmlArray attributes write the untyped ArrayList as <Items> with one
 * <ItemData> child per entry. Lookups scan linearly by GUID or exact name.
 */
using System;
using System.Collections;
using System.Xml.Serialization;

public class ItemContainer
{
    [XmlArray("Items")]
    [XmlArrayItem("ItemData", typeof(ItemData), IsNullable = false)]
    public ArrayList Items;
   
    public ItemContainer() 
    {
        Items = new ArrayList();
    }

    public bool ContainsItemData(Guid guid)
    {
        foreach (ItemData item in Items)
        {
            if (item.GUID == guid) 
            {
                return true;     
            }
        }
        return false;
    }

    public bool ContainsItemData(string name)
    {
        foreach (ItemData item in Items)
        {
            if (item.Name == name)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Stores a new ItemData holding only GUID, Name and GemCost, so Description and subclass
    /// fields are dropped. A repeated GUID changes nothing, even with a different name.
    /// </summary>
    internal void AddItemData(ItemData itemData)
    {
        bool already = false;
        foreach (ItemData item in Items)
        {
            if (itemData.GUID == item.GUID)
            {
                already = true;
                break;
            }
        }
        if (!already)
        {
            Items.Add(
                new ItemData()
                {
                    GUID = itemData.GUID,
                    Name = itemData.Name,
                    GemCost = itemData.GemCost
                });
        }
    }
    /// <summary>
    /// Removes only the first match. The break is needed because changing an ArrayList during
    /// foreach makes the next step throw.
    /// </summary>
    internal void RemoveItemData(Guid guid)
    {
        foreach (ItemData item in Items)
        {
            if (item.GUID == guid)
            {
                Items.Remove(item);
                break;
            }
        }
    }
    public override string ToString()
    {
        string data = string.Empty;

        for (int i = 0; i < Items.Count; i++)
        {
            data += Items[i].ToString();
        }
        return data;
    }

}
