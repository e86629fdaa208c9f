// Shared by the stand-ins of the ad services: what the next rewarded video does, which the host sets
// (example/'s `ad skip` and `ad fail`) so that the paths where the game gives nothing can be run.
namespace StandIn {
    public enum AdOutcome { Watched, Skipped, Failed }

    public static class Ads {
        public static AdOutcome NextRewardedVideo = AdOutcome.Watched;

        /// <summary>Takes the outcome for the video being shown now and sets the next one back to watched.</summary>
        internal static AdOutcome Take() {
            var outcome = NextRewardedVideo;
            NextRewardedVideo = AdOutcome.Watched;
            return outcome;
        }
    }
}
