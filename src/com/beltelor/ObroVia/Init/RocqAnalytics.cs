namespace com.beltelor.ObroVia.Init {
    /// <summary>
    /// Rocq is here for historic reasons, it doesn't do much on it's own anymore,
    /// we have use it for some stray advertising id management.
    /// </summary>
    public static class RocqAnalytics {
        // This can only be set via code, not UI. IL2CPP is huge, so
        // we cut osig dependency from LORVAREL Lib for now.
        public static readonly IRocqAnalytics instance = new RocqAnalyticsNoOp();
    }

    /// <summary>
    /// Placeholder that only logs at debug level; initialize has no other effect.
    /// </summary>
    public class RocqAnalyticsNoOp : IRocqAnalytics {
        public void initialize() {
            if (TLPLib.Logger.Log.isDebug) TLPLib.Logger.Log.rdebug("Not initializing Rocq, not enabled or not building for Android.");
        }
    }
}
