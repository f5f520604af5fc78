using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: loads the scene and runs its frames until the application quits, with the commands
/// typed on standard input run between frames. The end of input quits as exit does.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Stage stage = Stage.Load();
        ConcurrentQueue<string> commands = new ConcurrentQueue<string>();
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                commands.Enqueue(line);
            }
            commands.Enqueue("exit");
        });
        reader.IsBackground = true;
        reader.Start();
        Engine.Run(() =>
        {
            while (commands.TryDequeue(out string command))
            {
                try
                {
                    stage.Command(command);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Command failed: " + e.Message);
                }
            }
        });
    }
}
