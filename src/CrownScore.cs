/// <summary>
/// Best crown tier per opponent, stored by name in TopScoreData.CrownLevel.
/// </summary>
public enum CrownScore {
    None,
    Bronze,
    Silver,
    Gold
}
