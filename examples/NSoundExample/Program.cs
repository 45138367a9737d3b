// 004 example: lists the sound devices, then plays a WAV file to its end with NSound's AudioPlayer.
// Off Windows the device is the sound card stand-in (stubs/winmm): silent, but it keeps the pace.
// Usage: NSoundExample.exe file.wav
using System;
using System.Threading;
using NSound;

class Program
{
    static int Main(string[] args)
    {
        var devices = AudioPlayer.GetDevicesList();
        for (int i = 0; i < devices.Length; i++)
            Console.WriteLine("device " + i + ": " + devices[i].ProductName + ", " + devices[i].Channels + " channels");

        int errors = 0;
        using (var player = new AudioPlayer(0))
        {
            player.OnAudioPlayerReady += (s, e) => Console.WriteLine("device ready");
            player.OnAudioDeviceError += (s, e) => errors++;
            player.Load(args[0]);
            TimeSpan length = player.MainOutputStream.TotalTime;
            Console.WriteLine("playing " + args[0] + " (" + player.MainOutputStream.WaveFormat + ", " + length.TotalSeconds + " s)");
            player.Play();
            // The device hands the buffers back at the format's pace: wait for the end.
            Thread.Sleep(length + TimeSpan.FromMilliseconds(500));
        }
        Console.WriteLine(errors == 0 ? "played" : "device error");
        return errors == 0 ? 0 : 1;
    }
}
