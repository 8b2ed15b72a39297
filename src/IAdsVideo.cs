/// <summary>
/// A rewarded video network.
/// </summary>
public interface IAdsVideo {
    AdsType adsType { get; }

    void LoadAds();

    bool PlayAds();

    void Dispose();
}
