using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh engine host and an empty persistent data folder.</summary>
public abstract class HostTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "ixneno-tests", Guid.NewGuid().ToString("N"));

    protected HostTest()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("IXNENO_DATA_PATH", DataPath);
        Host.Reset();
    }

    public void Dispose()
    {
        Host.Reset();
        try { Directory.Delete(DataPath, true); } catch (IOException) { }
    }
}
