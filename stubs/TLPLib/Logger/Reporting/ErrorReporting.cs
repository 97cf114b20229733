// Replacement of the maker's utility library (com.beltelor.TLPLib): the settings of error reporting
// to Sentry. Nothing is sent from here: the build has no Sentry DSN.
using System;
using com.beltelor.TLPLib.Functional;

namespace com.beltelor.TLPLib.Logger.Reporting {
  public static class ErrorReporter {
    public struct AppInfo {
      public readonly string bundleIdentifier, bundleVersion, productName;

      public AppInfo(string bundleIdentifier, string bundleVersion, string productName) {
        this.bundleIdentifier = bundleIdentifier;
        this.bundleVersion = bundleVersion;
        this.productName = productName;
      }
    }
  }

  public static class SentryAPI {
    /// <summary>A Sentry project's address: https://public-key@host/project-id.</summary>
    public struct DSN {
      public readonly Uri reportUrl;
      public readonly string projectId;

      DSN(Uri reportUrl, string projectId) {
        this.reportUrl = reportUrl;
        this.projectId = projectId;
      }

      public static Either<string, DSN> fromDSN(string dsn) {
        if (!Uri.TryCreate(dsn, UriKind.Absolute, out var uri) || string.IsNullOrEmpty(uri.UserInfo))
          return Either<string, DSN>.Left($"'{dsn}' is not a Sentry DSN");
        var projectId = uri.AbsolutePath.Trim('/');
        return Either<string, DSN>.Right(new DSN(new Uri($"{uri.Scheme}://{uri.Host}/api/{projectId}/store/"), projectId));
      }
    }
  }

  public struct ErrorReportingData {
    public readonly ErrorReporter.AppInfo appInfo;
    public readonly Option<SentryAPI.DSN> dsn;
    public readonly bool isTest;
    /// <summary>Adds extra key-value pairs to each report.</summary>
    public readonly Act<Act<string, string>> extra;

    public ErrorReportingData(ErrorReporter.AppInfo appInfo, Option<SentryAPI.DSN> dsn, bool isTest, Act<Act<string, string>> extra) {
      this.appInfo = appInfo;
      this.dsn = dsn;
      this.isTest = isTest;
      this.extra = extra;
    }
  }
}
