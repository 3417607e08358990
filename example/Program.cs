// The start: builds the scene and runs its first frame, then reads commands from standard input, one
// a line, until the input ends: "frames N" runs N frames, "tap" runs one frame in which the screen is
// tapped, "click NAME" presses the UI button of that field name. Each command prints a status line.
using System;

Scene scene = new Scene("example-interstitial");
scene.Frame();
Console.WriteLine(scene.Status());
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Trim().Split(' ', 2);
    if (words[0] == "frames")
        for (int i = int.Parse(words[1]); i > 0; i--)
            scene.Frame();
    else if (words[0] == "tap")
        scene.Frame(true);
    else if (words[0] == "click")
        scene.Click(words[1]);
    else
        Console.WriteLine("commands: frames N, tap, click NAME");
    Console.WriteLine(scene.Status());
}
