/// <summary>
/// The ad networks; the int is what the Lua callback gets.
/// </summary>
public enum AdsType {
    Nothing = 0,
    Facebook = 1,
    UnityAds = 2,
    Applovin = 3
}
