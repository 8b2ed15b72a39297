/// <summary>
/// What a network reports while it loads and plays.
/// </summary>
public interface IAdsState {
    void OnAdsLoading(AdsType ads);

    void OnAdsError(AdsType ads);

    void OnAdsLoaded(AdsType ads);

    void OnAdsSkipped(AdsType ads);

    void OnAdsComplete(AdsType ads);
}
