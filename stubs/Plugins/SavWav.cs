// Replacement for the SavWav Unity plug-in (not served by any registry): saves an AudioClip as a
// 16-bit PCM WAV file under Application.persistentDataPath. Only the member the scripts call.
using System.IO;
using UnityEngine;

public static class SavWav
{
    public static bool Save(string filename, AudioClip clip)
    {
        if (!filename.ToLower().EndsWith(".wav")) filename += ".wav";
        var path = Path.Combine(Application.persistentDataPath, filename);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        var samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);
        using var writer = new NAudio.Wave.WaveFileWriter(path, new NAudio.Wave.WaveFormat(clip.frequency, 16, clip.channels));
        writer.WriteSamples(samples, 0, samples.Length);
        return true;
    }
}
