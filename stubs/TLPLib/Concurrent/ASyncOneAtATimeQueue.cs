// Replacement of the maker's utility library (com.beltelor.TLPLib): runs asynchronous queries one
// at a time, in the order they were asked.
using System.Collections.Generic;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Concurrent {
  public class ASyncOneAtATimeQueue<A, B> {
    readonly Act<A, Promise<B>> execute;
    readonly Queue<Tpl<A, Promise<B>>> waiting = new Queue<Tpl<A, Promise<B>>>();
    bool running;

    public ASyncOneAtATimeQueue(Act<A, Promise<B>> execute) { this.execute = execute; }

    public Future<B> query(A a) {
      var future = Future<B>.async(out var promise);
      waiting.Enqueue(F.t(a, promise));
      if (!running) runNext();
      return future;
    }

    void runNext() {
      if (waiting.Count == 0) {
        running = false;
        return;
      }
      running = true;
      var next = waiting.Dequeue();
      var future = Future<B>.async(out var promise);
      future.onComplete(b => {
        next._2.complete(b);
        runNext();
      });
      execute(next._1, promise);
    }
  }
}
