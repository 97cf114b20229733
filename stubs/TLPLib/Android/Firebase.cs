// Replacement of the maker's utility library (com.beltelor.TLPLib): the Firebase analytics binding.
// Events are built and checked against Firebase's rules here; the binding on a phone that is not
// there accepts every call and sends nothing.
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Text.RegularExpressions;
using com.beltelor.TLPLib.Data;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Android.Bindings.com.google.firebase.analytics {
  public class FirebaseEvent {
    public enum Trim : byte { UpTo100Chars }

    const int MAX_NAME_LENGTH = 40, MAX_PARAM_COUNT = 25, MAX_VALUE_LENGTH = 100;
    static readonly Regex validName = new Regex("^[a-zA-Z][a-zA-Z0-9_]*$");

    public static readonly IDictionary<string, OneOf<string, long, double>> emptyParamsDoNotMutate =
      createEmptyParams();

    public static IDictionary<string, OneOf<string, long, double>> createEmptyParams() =>
      new Dictionary<string, OneOf<string, long, double>>();

    public static OneOf<string, long, double> param(string value) => value;
    public static OneOf<string, long, double> param(long value) => value;
    public static OneOf<string, long, double> param(double value) => value;

    public readonly string name;
    public readonly ImmutableDictionary<string, OneOf<string, long, double>> parameters;

    FirebaseEvent(string name, ImmutableDictionary<string, OneOf<string, long, double>> parameters) {
      this.name = name;
      this.parameters = parameters;
    }

    static IEnumerable<string> nameErrors(string what, string name) {
      if (name.Length == 0 || name.Length > MAX_NAME_LENGTH)
        yield return $"{what} '{name}' must be 1 to {MAX_NAME_LENGTH} characters long";
      if (!validName.IsMatch(name))
        yield return $"{what} '{name}' must start with a letter and hold only letters, digits and '_'";
    }

    /// <summary>The event, or the list of the rules it breaks.</summary>
    public static Either<ImmutableList<string>, FirebaseEvent> a(
      string name, IDictionary<string, OneOf<string, long, double>> parameters
    ) {
      var errors = nameErrors("event name", name)
        .Concat(parameters.Count > MAX_PARAM_COUNT
          ? new[] { $"at most {MAX_PARAM_COUNT} parameters, but there are {parameters.Count}" }
          : new string[0])
        .Concat(parameters.SelectMany(kv =>
          nameErrors("parameter name", kv.Key).Concat(
            kv.Value.value is string s && s.Length > MAX_VALUE_LENGTH
              ? new[] { $"parameter '{kv.Key}' is longer than {MAX_VALUE_LENGTH} characters" }
              : new string[0]
          )
        ))
        .ToImmutableList();
      return errors.IsEmpty
        ? Either<ImmutableList<string>, FirebaseEvent>.Right(new FirebaseEvent(name, parameters.ToImmutableDictionary()))
        : Either<ImmutableList<string>, FirebaseEvent>.Left(errors);
    }

    public override string ToString() =>
      $"{nameof(FirebaseEvent)}[{name}: {string.Join(", ", parameters.Select(kv => $"{kv.Key}={kv.Value.value}"))}]";
  }

  public static class FirebaseEventExts {
    public static OneOf<string, long, double> firebaseParam(this string s) => s;

    public static OneOf<string, long, double> firebaseParamTrim(this string s, FirebaseEvent.Trim trim) =>
      s.Length > 100 ? s.Substring(0, 100) : s;
  }

  /// <summary>The id analytics know the player by: at most 256 characters.</summary>
  public struct FirebaseUserId {
    public readonly string id;
    FirebaseUserId(string id) { this.id = id; }

    public static Either<string, FirebaseUserId> create(string id) =>
      string.IsNullOrEmpty(id) || id.Length > 256
        ? Either<string, FirebaseUserId>.Left($"a user id has 1 to 256 characters, '{id}' has {id?.Length ?? 0}")
        : Either<string, FirebaseUserId>.Right(new FirebaseUserId(id));

    public override string ToString() => id;
  }

  public interface IFirebaseAnalytics {
    void logEvent(FirebaseEvent evt);
    void setUserId(FirebaseUserId id);
    void setSessionTimeoutDuration(Duration duration);
  }

  /// <summary>Firebase on the phone; with no phone, it accepts and drops everything.</summary>
  public class FirebaseAnalytics : IFirebaseAnalytics {
    public static readonly FirebaseAnalytics instance = new FirebaseAnalytics();
    FirebaseAnalytics() {}

    /// <summary>
    /// Firebase's logEvent records the event for upload; this body keeps nothing, so a logged event
    /// leaves no trace beyond having passed the checks in a.
    /// </summary>
    public void logEvent(FirebaseEvent evt) {}
    /// <summary>
    /// Firebase attaches the id to the events that follow; here the id is dropped, and the
    /// 256-character check in create is the only thing it goes through.
    /// </summary>
    public void setUserId(FirebaseUserId id) {}
    /// <summary>
    /// Firebase ends a session after this much inactivity, 30 minutes unless set; this stub ignores
    /// the duration.
    /// </summary>
    public void setSessionTimeoutDuration(Duration duration) {}
  }
}
