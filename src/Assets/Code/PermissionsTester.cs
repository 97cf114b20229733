using System.Linq;
using com.beltelor.TLPLib.Android;

namespace Assets.Code {
  /// <summary>
  /// Whether the app holds the permissions its ads SDK asks for: location, external storage and
  /// audio recording.
  /// </summary>
  public static class PermissionsTester {
    static readonly string[] permissions = {
      "android.permission.ACCESS_FINE_LOCATION", "android.permission.WRITE_EXTERNAL_STORAGE",
      "android.permission.RECORD_AUDIO"
    };

    const int PERMISSION_GRANTED = 0;

    public static bool hasAllPermissions() =>
      permissions.All(p => AndroidActivity.activity.java.Call<int>("checkSelfPermission", p) == PERMISSION_GRANTED);

    /// <summary>Whether Android wants the app to explain a permission the player turned down.</summary>
    public static bool needsPermissionQuestion() =>
      permissions.Any(p => AndroidActivity.activity.java.Call<bool>("shouldShowRequestPermissionRationale", p));
  }
}
