// Replacement of the maker's utility library (com.beltelor.TLPLib): configuration read from JSON
// text (System.Text.Json) through composable parsers. A parser turns one JSON node into a value or
// a ParsingError naming the path of the node that did not fit.
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Text.Json;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Configuration {
  public interface IConfig {
    /// <summary>Reads the key through the parser; throws Config.ParsingException if absent or invalid.</summary>
    A get<A>(string key, Config.Parser<A> parser);
    string getString(string key);
    Option<string> optString(string key);
    int getInt(string key);
    float getFloat(string key);
    bool getBool(string key);
    IConfig getSubConfig(string key);
  }

  public class Config : IConfig {
    /// <summary>Where a config was fetched from, and the address to name in reports.</summary>
    public struct Urls {
      public readonly Uri fetchUrl, reportUrl;

      public Urls(Uri fetchUrl, Uri reportUrl) {
        this.fetchUrl = fetchUrl;
        this.reportUrl = reportUrl;
      }

      public override string ToString() => $"{nameof(Urls)}[fetch: {fetchUrl}, report: {reportUrl}]";
    }

    public class ParsingError {
      public readonly string path, message;

      public ParsingError(string path, string message) {
        this.path = path;
        this.message = message;
      }

      public override string ToString() => $"{nameof(ParsingError)}[{path}: {message}]";
    }

    public class ParsingException : Exception {
      public readonly ParsingError error;

      public ParsingException(ParsingError error) : base(error.ToString()) { this.error = error; }
    }

    public sealed class Parser<A> {
      readonly Fn<string, JsonElement, Either<ParsingError, A>> run;

      public Parser(Fn<string, JsonElement, Either<ParsingError, A>> run) { this.run = run; }

      public Either<ParsingError, A> parse(string path, JsonElement node) => run(path, node);

      public Parser<B> map<B>(Fn<string, A, B> f) =>
        new Parser<B>((path, node) => parse(path, node).mapRight(a => f(path, a)));

      public Parser<B> flatMap<B>(Fn<string, A, Option<B>> f) =>
        new Parser<B>((path, node) => parse(path, node).flatMapRight(a =>
          f(path, a).fold(
            () => error<B>(path, $"can't convert {node} to {typeof(B).Name}"),
            Either<ParsingError, B>.Right
          )
        ));

      /// <summary>An exception thrown by f becomes the parse error.</summary>
      public Parser<B> flatMapTry<B>(Fn<string, A, B> f) =>
        new Parser<B>((path, node) => parse(path, node).flatMapRight(a => {
          try { return Either<ParsingError, B>.Right(f(path, a)); }
          catch (ParsingException e) { return Either<ParsingError, B>.Left(e.error); }
          catch (Exception e) { return error<B>(path, e.Message); }
        }));

      /// <summary>Both parsers read the same node; the first error wins.</summary>
      public Parser<Tpl<A, B>> and<B>(Parser<B> other) =>
        new Parser<Tpl<A, B>>((path, node) => parse(path, node).flatMapRight(a =>
          other.parse(path, node).mapRight(b => F.t(a, b))
        ));

      public Parser<Tpl<A, B, C>> and<B, C>(Parser<B> p2, Parser<C> p3) =>
        new Parser<Tpl<A, B, C>>((path, node) => and(p2).and(p3).parse(path, node).mapRight(t =>
          F.t(t._1._1, t._1._2, t._2)
        ));
    }

    static Either<ParsingError, A> error<A>(string path, string message) =>
      Either<ParsingError, A>.Left(new ParsingError(path, message));

    static Either<ParsingError, A> wrongKind<A>(string path, string expected, JsonElement node) =>
      error<A>(path, $"expected {expected} but was {node.ValueKind}");

    static Parser<A> kind<A>(JsonValueKind kind, Fn<JsonElement, Option<A>> read) =>
      new Parser<A>((path, node) =>
        node.ValueKind == kind
          ? read(node).fold(
            () => error<A>(path, $"{node} is not a {typeof(A).Name}"),
            Either<ParsingError, A>.Right
          )
          : wrongKind<A>(path, typeof(A).Name, node)
      );

    public static readonly Parser<IConfig> configParser = new Parser<IConfig>((path, node) =>
      node.ValueKind == JsonValueKind.Object
        ? Either<ParsingError, IConfig>.Right(new Config(node, path))
        : wrongKind<IConfig>(path, "Object", node)
    );
    public static readonly Parser<string> stringParser = kind(JsonValueKind.String, node => F.some(node.GetString()));
    public static readonly Parser<int> intParser =
      kind(JsonValueKind.Number, node => node.TryGetInt32(out var v) ? F.some(v) : F.none<int>());
    public static readonly Parser<uint> uintParser =
      kind(JsonValueKind.Number, node => node.TryGetUInt32(out var v) ? F.some(v) : F.none<uint>());
    public static readonly Parser<float> floatParser =
      kind(JsonValueKind.Number, node => F.some(node.GetSingle()));
    public static readonly Parser<bool> boolParser = new Parser<bool>((path, node) =>
      node.ValueKind == JsonValueKind.True || node.ValueKind == JsonValueKind.False
        ? Either<ParsingError, bool>.Right(node.GetBoolean())
        : wrongKind<bool>(path, "Boolean", node)
    );

    public static Parser<ImmutableArray<A>> immutableArrayParser<A>(Parser<A> elementParser) =>
      new Parser<ImmutableArray<A>>((path, node) => {
        if (node.ValueKind != JsonValueKind.Array)
          return wrongKind<ImmutableArray<A>>(path, "Array", node);
        var builder = ImmutableArray.CreateBuilder<A>();
        var idx = 0;
        foreach (var element in node.EnumerateArray()) {
          var parsed = elementParser.parse($"{path}[{idx++}]", element);
          if (parsed.isLeft) return Either<ParsingError, ImmutableArray<A>>.Left(parsed.leftValue.get);
          builder.Add(parsed.rightValue.get);
        }
        return Either<ParsingError, ImmutableArray<A>>.Right(builder.ToImmutable());
      });

    /// <summary>Reads a JSON object; each property name goes through the key parser as a string.</summary>
    public static Parser<Dictionary<K, V>> dictParser<K, V>(Parser<K> keyParser, Parser<V> valueParser) =>
      new Parser<Dictionary<K, V>>((path, node) => {
        if (node.ValueKind != JsonValueKind.Object)
          return wrongKind<Dictionary<K, V>>(path, "Object", node);
        var dict = new Dictionary<K, V>();
        foreach (var property in node.EnumerateObject()) {
          var propertyPath = subPath(path, property.Name);
          var key = keyParser.parse(propertyPath, JsonSerializer.SerializeToElement(property.Name));
          if (key.isLeft) return Either<ParsingError, Dictionary<K, V>>.Left(key.leftValue.get);
          var value = valueParser.parse(propertyPath, property.Value);
          if (value.isLeft) return Either<ParsingError, Dictionary<K, V>>.Left(value.leftValue.get);
          dict[key.rightValue.get] = value.rightValue.get;
        }
        return Either<ParsingError, Dictionary<K, V>>.Right(dict);
      });

    static string subPath(string path, string key) => path.Length == 0 ? key : $"{path}.{key}";

    readonly JsonElement root;
    /// <summary>Path of this object from the root, empty for the root.</summary>
    readonly string scope;

    Config(JsonElement root, string scope) {
      this.root = root;
      this.scope = scope;
    }

    public A get<A>(string key, Parser<A> parser) {
      var path = subPath(scope, key);
      if (!root.TryGetProperty(key, out var node))
        throw new ParsingException(new ParsingError(path, "key not found"));
      var parsed = parser.parse(path, node);
      if (parsed.isLeft) throw new ParsingException(parsed.leftValue.get);
      return parsed.rightValue.get;
    }

    public string getString(string key) => get(key, stringParser);
    public Option<string> optString(string key) =>
      root.TryGetProperty(key, out var node) && node.ValueKind == JsonValueKind.String
        ? F.some(node.GetString()) : F.none<string>();
    public int getInt(string key) => get(key, intParser);
    public float getFloat(string key) => get(key, floatParser);
    public bool getBool(string key) => get(key, boolParser);
    public IConfig getSubConfig(string key) => get(key, configParser);

    public override string ToString() => $"{nameof(Config)}[{scope}: {root}]";
  }
}
