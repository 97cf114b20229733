// Replacement of the maker's utility library (com.beltelor.TLPLib): named blobs of data kept in
// files under the engine's persistent data path.
using System.IO;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace com.beltelor.TLPLib.caching {
  public interface ICachedBlob {
    Try<Unit> clear();
  }

  public interface ICachedBlob<A> : ICachedBlob {
    /// <summary>Whether something is stored.</summary>
    bool cached { get; }
    /// <summary>None when nothing is stored; an error when it can't be read.</summary>
    Option<Try<A>> read();
    Try<Unit> store(A data);
  }

  public interface ICache<A> {
    ICachedBlob<A> blobFor(string name);
  }

  public class PersistentDataCache : ICache<string> {
    public static readonly Option<ICache<string>> stringInstance =
      F.some<ICache<string>>(new PersistentDataCache(Path.Combine(Application.persistentDataPath, "cache")));

    readonly string folder;

    public PersistentDataCache(string folder) { this.folder = folder; }

    public ICachedBlob<string> blobFor(string name) => new FileCachedBlob(Path.Combine(folder, name));

    class FileCachedBlob : ICachedBlob<string> {
      readonly string path;
      public FileCachedBlob(string path) { this.path = path; }

      public bool cached => File.Exists(path);
      public Option<Try<string>> read() => cached ? F.some(F.doTry(() => File.ReadAllText(path))) : F.none<Try<string>>();

      public Try<Unit> store(string data) => F.doTry(() => {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, data);
      });

      public Try<Unit> clear() => F.doTry(() => File.Delete(path));
      public override string ToString() => $"{nameof(FileCachedBlob)}({path})";
    }
  }
}
