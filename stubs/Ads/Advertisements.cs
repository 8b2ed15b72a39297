// Stand-in for Unity Ads (UnityEngine.Advertisements, an ad service, not here). The placement is
// NotAvailable unless a test set State; a show ends with Result (Finished unless a test set
// another).
namespace UnityEngine.Advertisements {
    public enum PlacementState {
        Ready,
        NotAvailable,
        Disabled,
        Waiting,
        NoFill
    }

    public enum ShowResult {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions {
        public System.Action<ShowResult> resultCallback;
    }

    public static class Advertisement {
        public static PlacementState State = PlacementState.NotAvailable;
        public static ShowResult Result = ShowResult.Finished;

        public static void Initialize(string gameId) {
        }

        public static PlacementState GetPlacementState() {
            return State;
        }

        public static bool IsReady() {
            return State == PlacementState.Ready;
        }

        public static void Show(ShowOptions options) {
            if (options != null && options.resultCallback != null) options.resultCallback(Result);
        }
    }
}
