using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;

namespace com.beltelor.ObroVia.Init {
    public static class DelayedInitSubsystem {
        public static IDelayedInitSubsystem<MapResult> apply<Source, MapResult>(
            Future<Source> backing, Fn<Option<Source>> readCached,
            Fn<Source, Option<MapResult>> mapper, string name, ILog log
        ) => new DelayedInitSubsystem<Source, MapResult>(backing, readCached, mapper, name, log);
    }

    /// <summary>
    /// A subsystem that can be initialized after the app has started.
    /// Because Unity is an idiot when it comes to initialization, subsystems
    /// can't rely on Awake() method being called in expected order. Thus,
    /// some systems require delayed initialization.
    ///
    /// The initialization is performed when MOST of the systems are initialized.
    ///
    /// If `backing` future throws an exception, the subsystem will never initialize.
    /// 
    /// Can fallback on init from given cache
    /// </summary>
    public class DelayedInitSubsystem<Source, MapResult> : IDelayedInitSubsystem<MapResult>, ITryInitSubsystem {
        readonly Future<Source> backing;
        readonly Fn<Option<Source>> readCached;
        readonly Promise<MapResult> promise;
        readonly Fn<Source, Option<MapResult>> mapper;
        readonly string name;
        readonly ILog log;
        bool mapperReturnedNone;

        public Future<MapResult> future { get; }

        public DelayedInitSubsystem(
            Future<Source> backing, Fn<Option<Source>> readCached, Fn<Source, Option<MapResult>> mapper,
            string name, ILog log
        ) {
            this.future = Future<MapResult>.async(out promise);
            this.backing = backing;
            this.readCached = readCached;
            this.mapper = mapper;
            this.name = name;
            this.log = log;
        }
    
        /// <summary>
        /// Completes the future at most once; after the mapper rejects a source, later calls do
        /// nothing, even if fresher data arrives.
        /// </summary>
        public void tryInit() {
            if (mapperReturnedNone) {
                if (log.isDebug()) log.debug($"{name} not trying to init, mapper returned None before!");
            }
            else if (future.isCompleted) {
                if (log.isDebug()) log.debug($"{name} already initialized!");
            }
            else {
                // Prefers the backing future's value and reads the cache only when that value is
                // absent; with neither, nothing happens and a later call may retry.
                foreach (var source in backing.value || readCached()) {
                    if (log.isDebug()) {
                        var fromWhere = backing.value.isDefined ? "backing future" : "cache";
                        log.debug($"Initializing {name} from {fromWhere}");
                    }
                    var mapResult = mapper(source);
                    // A None result is remembered permanently so the mapper is not run again on
                    // the same rejected data.
                    if (mapResult.isDefined)
                        promise.complete(mapResult.get);
                    else mapperReturnedNone = true;
                }
            }
        }
    }
}
