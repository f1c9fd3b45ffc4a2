/// <summary>
/// Compile-time version strings: a four-part file version, an empty optional service-pack suffix
/// and commit-related fields.
/// </summary>
internal static class ProjectVersionInfo
{
    internal const string AssemblyFileVersion = "1.1.221.614";
    internal const string OptionalServicePack = "";
    internal const string CurrentCommitDate = "2022";
    internal const string CurrentCommitIteration = "4";
    internal const string CurrentCommitMonth = "4";
}
