using System;
using UnityEngine;

/// <summary>
/// Adds a free-text challenge Type to ItemData.
/// </summary>
public class ChallengeData : ItemData
{
	//This contains the most basic things to load up an element
	public string Type { get; set; }

	/// <summary>
	/// Single-line form used by ChallengeContainer.ToLog.
	/// </summary>
	public override string ToString ()
	{
		return "Guid = " + GUID + ";Name = " + Name + ";GemCost = " + GemCost + ";Type = " + Type;
	}

}
