/// <summary>
/// Holds two internal string constants recording the Fody and Realm versions.
/// </summary>
internal class DormeNexAndroid_ProcessedByFody {
    internal const string FodyVersion = "6.7.0.0";
    internal const string Realm = "10.21.1.0";
}
