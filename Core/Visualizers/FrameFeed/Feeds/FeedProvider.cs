/*
 * Offers the feeds a user can pick, keyed by FeedType, and builds one feed per type; both paths
 * create a new MediatorFeed for that type.
 */
using System.Collections.Generic;

namespace Core.Visualizers.FrameFeed.Feeds
{
    public static class FeedProvider
    {
        public static Dictionary<FeedType, IFeed> Available()
        {
            // Each call builds new feed objects, so a feed taken from one call is not the one
            // found in another.
            return new Dictionary<FeedType, IFeed>
            {
                {FeedType.FRAME, new MediatorFeed(FeedType.FRAME)},
                {FeedType.PLAYMODE, new MediatorFeed(FeedType.PLAYMODE)}
            };
        }

        internal static IFeed Create(FeedType feed)
        {
            return new MediatorFeed(feed);
        }
    }
}
