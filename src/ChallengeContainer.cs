/*
 * Builds, in its constructor, a fixed in-memory catalogue of challenge records. Each record has a
 * hard-coded GUID, a Name from a Challenges member via ToString, player-facing Description text, a
 * Type string and a GemCost. Callers fetch a record by name string or by GUID through linear
 * scans, and ToLog writes every record to the Unity console. Records are stored in source order
 * through a running index, while the GUIDs identify each record independently of its position.
 */
using UnityEngine;
using System;

public class ChallengeContainer  {


	/// <summary>
	/// The length must equal the number of assignments in the constructor. The 33 entries fill it
	/// exactly; one more would throw IndexOutOfRangeException, and one fewer would leave a null
	/// slot that ToLog and both lookups would dereference.
	/// </summary>
	public ChallengeData[] ChallengeArray = new ChallengeData[33];

	public ChallengeContainer(){

		// i is post-incremented after each assignment, so the first record lands at index 0 and
		// the last at index 32.
		int i = 0;
		// Type "Multiple" appears only on this entry; every other record uses "Single", "Beat" or
		// "Thrash".
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("15957db8-c405-4798-8ca0-bde958c3a022"), Name=Challenges.Ad.ToString(), Description="Please support us by watching an advert.\n(We’re tired of just eating beans!)(+1 crown)", Type="Multiple", GemCost = 1};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("6a129964-9053-4b15-ae08-b70271b5cc01"), Name=Challenges.ThankYou.ToString(), Description="A thank you gift, enjoy the game", Type="Single", GemCost = 5};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("c4f87806-f952-49aa-afda-59384af9580f"), Name=Challenges.PlayP1Match.ToString(), Description="Play a single player duel match", Type="Single", GemCost = 1};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("9e70b03b-6783-49db-81fc-c2c4df2a1d36"), Name=Challenges.PlayP2Match.ToString(), Description="Play a 2 player duel match", Type="Single", GemCost = 1};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("daaa3624-7bd9-46d9-bc27-dda627c2bb6f"), Name=Challenges.PlayChMatch.ToString(), Description="Play a championship match", Type="Single", GemCost = 1};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("34d47d02-92c5-494c-963f-1a7532eef6e2"), Name=Challenges.UnlockPaddle.ToString(), Description="Unlock a paddle", Type="Single", GemCost = 1};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("3e8d0396-4a42-48c6-bfe8-9ccadb02e90d"), Name=Challenges.UnlockTheme.ToString(), Description="Unlock a theme", Type="Single", GemCost = 1};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("f240a803-2d9e-4d07-a9ee-02c1c1498e66"), Name=Challenges.WinP1Match.ToString(), Description="Win a single player duel match", Type="Single", GemCost = 2};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("c71b7a19-139b-46da-b41e-1fa3d3d637fe"), Name=Challenges.WinChampionshipMatch.ToString(), Description="Win a championship match", Type="Single", GemCost = 2};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("ce123848-b875-474a-b091-47db2e10ca9e"), Name=Challenges.WinP2Match.ToString(), Description="Beat a friend", Type="Single", GemCost = 3};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("3d121a8b-2b50-4ea5-a94b-b40675660132"), Name=Challenges.Win3InARow.ToString(), Description="Win 3 games in a row in single player", Type="Single", GemCost = 5};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("9d126616-8165-4299-b5a2-66322c2e6c79"), Name=Challenges.WinNoLoss.ToString(), Description="Win without losing a goal in single player", Type="Single", GemCost = 5};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("00fb6c69-ab09-4b76-bec4-ae673edc9ed0"), Name=Challenges.WinChampionship.ToString(), Description="Win a Championship", Type="Single", GemCost = 15};

		// From here on the entries come in pairs for each name: a "Beat" record, then a "Thrash"
		// record costing two more gems. Each name's Beat cost equals the previous name's Thrash
		// cost, e.g. Miserable Marv 1/3, Cheesy Ace 3/5, Caelus 5/7, rising to Ice Cool 19/21.
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("288ceead-b77a-4972-9f7b-2740674967e6"), Name=Challenges.BeatMiserableMarv.ToString(), Description="Beat Miserable Marv", Type="Beat", GemCost = 1};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("f8b7388c-ff37-489d-9755-3a77c2edfe23"), Name=Challenges.WNLMiserableMarv.ToString(), Description="Thrash Miserable Marv without losing a goal", Type="Thrash", GemCost = 3};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("3addcf72-e826-4d20-879d-abeeb463d53e"), Name=Challenges.BeatCheesyAce.ToString(), Description="Beat Cheesy Ace", Type="Beat", GemCost = 3};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("eb587c30-97d2-45d2-9fa2-b3ce803e727b"), Name=Challenges.WNLCheesyAce.ToString(), Description="Thrash Cheesy Ace without losing a goal", Type="Thrash", GemCost = 5};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("30befcbd-376d-40a8-bad3-2fff55c8b6dd"), Name=Challenges.BeatCaelus.ToString(), Description="Beat Caelus", Type="Beat", GemCost = 5};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("d0b9fde0-1f27-4f27-a5c1-0bfcd57a5c77"), Name=Challenges.WNLCaelus.ToString(), Description="Thrash Caelus without losing a goal", Type="Thrash", GemCost = 7};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("23b7aaf7-823a-4259-a88b-04b9344c1066"), Name=Challenges.BeatMightyMarz.ToString(), Description="Beat Mighty Marz", Type="Beat", GemCost = 7};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("43afdde2-c8f0-4ff5-a05b-c9f95c0e7dd3"), Name=Challenges.WNLMightyMarz.ToString(), Description="Thrash Mighty Marz without losing", Type="Thrash", GemCost = 9};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("b13c7795-8d93-46ab-b24b-3083f20deefb"), Name=Challenges.BeatImaNeverlosen.ToString(), Description="Beat Ima Neverlosen", Type="Beat", GemCost = 9};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("f9885be6-40c9-49ad-9169-2bd71deb4036"), Name=Challenges.WNLImaNeverlosen.ToString(), Description="Thrash Ima Neverlosen without losing a goal", Type="Thrash", GemCost = 11};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("c67d60bf-b353-4f83-9951-7f2a01bc1fbd"), Name=Challenges.BeatTutenKaboom.ToString(), Description="Beat Tuten Kaboom", Type="Beat", GemCost = 11};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("4229a4ed-0a96-4cc1-b1cd-c47e18d0b946"), Name=Challenges.WNLTutenKaboom.ToString(), Description="Thrash Tuten Kaboom without losing a goal", Type="Thrash", GemCost = 13};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("0ad8f062-a9ea-4718-96d9-6ab88b01dfdd"), Name=Challenges.BeatOnnaBugeisha.ToString(), Description="Beat Onna Bugeisha", Type="Beat", GemCost = 13};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("a728184c-a0ed-4b1b-afb5-ac050cd0c122"), Name=Challenges.WNLOnnaBugeisha.ToString(), Description="Thrash Onna Bugeisha without losing a goal", Type="Thrash", GemCost = 15};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("cbb55eb6-cf66-4e0f-bd02-547130153bb4"), Name=Challenges.BeatIclops.ToString(), Description="Beat Iclops", Type="Beat", GemCost = 15};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("0d2d8cc4-f665-430d-b460-82d96a678adb"), Name=Challenges.WNLIclops.ToString(), Description="Thrash Iclops without losing a goal", Type="Thrash", GemCost = 17};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("db5f150c-3fef-4f60-afdc-5e587cdc0f88"), Name=Challenges.BeatChilliBear.ToString(), Description="Beat Chilli Bear", Type="Beat", GemCost = 17};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("1fee32cd-5909-4eb3-bb04-7bdb6e237cd5"), Name=Challenges.WNLChilliBear.ToString(), Description="Thrash Chilli Bear without losing a goal", Type="Thrash", GemCost = 19};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("0fd63d42-6cd5-47e3-aee9-5ea8565d4fe3"), Name=Challenges.BeatIceCool.ToString(), Description="Beat Ice Cool", Type="Beat", GemCost = 19};
		ChallengeArray[i++] = new ChallengeData() {GUID = new System.Guid("a92eb275-8761-4e43-b639-41a084ca7bff"), Name=Challenges.WNLIceCool.ToString(), Description="Thrash Ice Cool without losing a goal", Type="Thrash", GemCost = 21};

	}

	/// <summary>
	/// Each line comes from ChallengeData.ToString, which prints Guid, Name, GemCost and Type;
	/// Description is not part of the log output.
	/// </summary>
	public void ToLog(){

		for(int i = 0;i<ChallengeArray.Length;i++){
			Debug.Log(ChallengeArray[i].ToString());
		}

	}

	/// <summary>
	/// Compares with string ==, which is ordinal and case-sensitive, and returns the first match or
	/// null when none matches, so callers must check for null. Every Name set in the constructor is
	/// distinct, so at most one record can match.
	/// </summary>
	internal ChallengeData GetItemByName (string name)
	{
		for(int i = 0;i<ChallengeArray.Length;i++){
			if(ChallengeArray[i].Name == name) {

				return ChallengeArray[i];
			}

		}
		return null;
	}

	/// <summary>
	/// The same scan keyed on the GUID inherited from ItemData, using Guid value equality. An
	/// unknown GUID yields null rather than an exception.
	/// </summary>
	internal ChallengeData GetItemByGuid (System.Guid guid)
	{
		for(int i = 0;i<ChallengeArray.Length;i++){
			if(ChallengeArray[i].GUID == guid) {
				
				return ChallengeArray[i];
			}
			
		}
		return null;
	}
}
