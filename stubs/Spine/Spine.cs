// Stand-in for the Spine runtime (Spine, 3.x): skeletons and animation states that hold what is set.
// There is no skeleton data to load: a SkeletonData starts empty, and slots, attachments and
// animations are made on first use by name (FindSlot, SetAttachment, SetAnimation), so any name is
// found; the setup pose has white slots without attachments. Nothing is posed or drawn.
// SetAnimation makes the track's entry current; the entry's Complete fires once, at the start of the
// next frame of the engine's loop, if it is still current then (a looping one too, as after its first
// loop). Fields that are internal in real Spine and that the game reads (Skeleton.data,
// SkeletonData.skins, TrackEntry.animation) are public here.
using System.Collections.Generic;
using UnityEngine;

namespace Spine {
  public class ExposedList<T> {
    public T[] Items = new T[0];
    public int Count;

    public void Add(T item) {
      if (Count == Items.Length) System.Array.Resize(ref Items, System.Math.Max(4, Count * 2));
      Items[Count++] = item;
    }
  }

  public class Skin {
    public Skin(string name) { Name = name; }

    public string Name { get; }
  }

  public class Animation {
    internal Animation(string name) { Name = name; }

    public string Name { get; }
  }

  public class SkeletonData {
    public ExposedList<Skin> skins = new ExposedList<Skin>();
    internal readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

    internal Animation animationNamed(string name) {
      if (!animations.TryGetValue(name, out var animation)) animations[name] = animation = new Animation(name);
      return animation;
    }
  }

  public class Slot {
    internal Slot(string name) { Name = name; }

    public string Name { get; }
    public float R { get; set; } = 1;
    public float G { get; set; } = 1;
    public float B { get; set; } = 1;
    public float A { get; set; } = 1;
    public float R2 { get; set; }
    public float G2 { get; set; }
    public float B2 { get; set; }
    public Attachment Attachment { get; set; }
  }

  public class Skeleton {
    public SkeletonData data;
    readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();

    public Skeleton(SkeletonData data) { this.data = data; }

    public Skin Skin { get; private set; }
    public float R { get; set; } = 1;
    public float G { get; set; } = 1;
    public float B { get; set; } = 1;
    public float A { get; set; } = 1;

    public Slot FindSlot(string slotName) {
      if (!slots.TryGetValue(slotName, out var slot)) slots[slotName] = slot = new Slot(slotName);
      return slot;
    }

    public void SetSkin(Skin newSkin) => Skin = newSkin;

    public void SetSlotsToSetupPose() {
      foreach (var slot in slots.Values) {
        slot.R = slot.G = slot.B = slot.A = 1;
        slot.R2 = slot.G2 = slot.B2 = 0;
        slot.Attachment = null;
      }
    }

    public void SetAttachment(string slotName, string attachmentName) =>
      FindSlot(slotName).Attachment = new RegionAttachment(attachmentName);
  }

  public abstract class Attachment {
    protected Attachment(string name) { Name = name; }

    public string Name { get; }
  }

  public class RegionAttachment : Attachment {
    public RegionAttachment(string name) : base(name) { }

    public object RendererObject { get; set; }
  }

  public class MeshAttachment : Attachment {
    public MeshAttachment(string name) : base(name) { }

    public object RendererObject { get; set; }
  }

  public class AtlasPage {
    public string name;
    public object rendererObject;
  }

  public class AtlasRegion {
    public string name;
    public AtlasPage page;
    public float u, v, u2, v2;
  }

  public class Atlas {
    readonly List<AtlasRegion> regions;

    public Atlas(List<AtlasPage> pages, List<AtlasRegion> regions) { this.regions = regions; }

    // The region of that name, or null.
    public AtlasRegion FindRegion(string name) => regions.Find(r => r.name == name);
  }

  public class AnimationStateData {
    public AnimationStateData(SkeletonData skeletonData) { SkeletonData = skeletonData; }

    public SkeletonData SkeletonData { get; }
  }

  public class TrackEntry {
    public Animation animation;
  }

  public class AnimationState {
    public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

    readonly AnimationStateData data;
    readonly List<TrackEntry> tracks = new List<TrackEntry>();

    public AnimationState(AnimationStateData data) { this.data = data; }

    public event CompleteDelegate Complete;

    public TrackEntry GetCurrent(int trackIndex) => trackIndex < tracks.Count ? tracks[trackIndex] : null;

    public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
      var entry = new TrackEntry { animation = data.SkeletonData.animationNamed(animationName) };
      while (tracks.Count <= trackIndex) tracks.Add(null);
      tracks[trackIndex] = entry;
      Frames.onMainThread(() => {
        if (GetCurrent(trackIndex) == entry) Complete?.Invoke(this, trackIndex, 1);
      });
      return entry;
    }

    internal void ClearTrack(int trackIndex) {
      if (trackIndex < tracks.Count) tracks[trackIndex] = null;
    }

    // Time moves nothing here: completion comes on the next frame (see SetAnimation).
    public void Update(float delta) { }

    public void Apply(Skeleton skeleton) { }
  }
}
