/*
 * Base record for shop items such as tables and characters: GUID, display name, description and
 * gem price. ToString omits Description.
 */
using System;

public class ItemData
{
    public ItemData()
    {
    }
    public Guid GUID { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public int GemCost { get; set; }


    public override string ToString()
    {
        return string.Empty + "Guid = " + GUID + ";Name = " + Name + ";GemCost = " + GemCost + ";";
    }
}
