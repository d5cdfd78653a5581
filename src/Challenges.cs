/// <summary>
/// Challenge names; ChallengeContainer stores each member's text as the challenge Name, in this
/// order.
/// </summary>
public enum Challenges {
    Ad,
    ThankYou,
    PlayP1Match,
    PlayP2Match,
    PlayChMatch,
    UnlockPaddle,
    UnlockTheme,
    WinP1Match,
    WinChampionshipMatch,
    WinP2Match,
    Win3InARow,
    WinNoLoss,
    WinChampionship,
    BeatMiserableMarv,
    WNLMiserableMarv,
    BeatCheesyAce,
    WNLCheesyAce,
    BeatCaelus,
    WNLCaelus,
    BeatMightyMarz,
    WNLMightyMarz,
    BeatImaNeverlosen,
    WNLImaNeverlosen,
    BeatTutenKaboom,
    WNLTutenKaboom,
    BeatOnnaBugeisha,
    WNLOnnaBugeisha,
    BeatIclops,
    WNLIclops,
    BeatChilliBear,
    WNLChilliBear,
    BeatIceCool,
    WNLIceCool
}
