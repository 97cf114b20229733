/*
 * Swaps the material behind Spine region and mesh attachments for one made from a prototype,
 * keeping the original texture. attachmentUpdateMaterial remembers each attachment's first atlas
 * region and converts from that, so repeated calls with different prototypes do not stack.
 * convertMaterial asks a static material cache for a material keyed by the prototype and the
 * original material's instance id.
 */
using System.Collections.Generic;
using Assets.Code.Utils;
using Spine;
using Spine.Unity;
using UnityEngine;
using Attachment = Spine.Attachment;

namespace Assets.Code.Spine {
  public class SpineAttachmentMaterial {
    static readonly MaterialCache<int> matCache = new MaterialCache<int>((mat, _) => { });

    /// <summary>
    /// Static and never cleared, so entries live as long as the app; a null region is stored too,
    /// marking attachments that are skipped.
    /// </summary>
    static readonly Dictionary<Attachment, AtlasRegion> originalAttachmentRegions =
      new Dictionary<Attachment, AtlasRegion>();
    
    public static void attachmentUpdateMaterial(Attachment attachment, Material materialPrototype) {
      if (!originalAttachmentRegions.ContainsKey(attachment)) {
        originalAttachmentRegions.Add(attachment, attachmentGetAtlasRegion(attachment));
      }
      AtlasRegion originalRegion = originalAttachmentRegions[attachment];

      // Attachments that are neither region nor mesh attachments, or that have no region, are left
      // unchanged.
      if (originalRegion == null) return;
      attachmentSetAtlasRegion(attachment, convertRegion(originalRegion, materialPrototype));
    }

    public static AtlasRegion convertRegion(AtlasRegion originalRegion, Material materialPrototype) {
      Material newMaterial = convertMaterial((Material)originalRegion.page.rendererObject, materialPrototype);
      // Only the page's renderer object is set; the other fields of the new region are left at
      // their defaults.
      return new AtlasRegion {
        page = new AtlasPage {
          rendererObject = newMaterial,
        }
      };
    }

    public static Material convertMaterial(
      Material originalMaterial, Material materialPrototype
    ) {
      int originalMatId = originalMaterial.GetInstanceID();
      Material newMaterial = matCache.add(materialPrototype, originalMatId);
      // The texture is copied from the original onto the material returned by the cache on each
      // call.
      newMaterial.mainTexture = originalMaterial.mainTexture;
      return newMaterial;
    }

    static AtlasRegion attachmentGetAtlasRegion(Attachment attachment) {
      if (attachment == null) return null;
      else if (attachment is RegionAttachment) {
        RegionAttachment regionAttachment = (RegionAttachment)attachment;
        return (AtlasRegion)regionAttachment.RendererObject;
      }
      else if (attachment is MeshAttachment) {
        MeshAttachment meshAttachment = (MeshAttachment)attachment;
        return (AtlasRegion)meshAttachment.RendererObject;
      }
      else return null;
    }

    static void attachmentSetAtlasRegion(Attachment attachment, AtlasRegion region) {
      if (attachment == null) return;
      if (attachment is RegionAttachment) {
        RegionAttachment regionAttachment = (RegionAttachment)attachment;
        regionAttachment.RendererObject = region;
      }
      else if (attachment is MeshAttachment) {
        MeshAttachment meshAttachment = (MeshAttachment)attachment;
        meshAttachment.RendererObject = region;
      }
    }
  }
}
