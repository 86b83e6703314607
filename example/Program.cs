using System;

// The start: builds the example scene, then plays out each typed line for about 3 s.
var scene = ExampleScene.Build();
Console.WriteLine("Say a phrase by typing it, or type 'press A|B|X|Y|K' or 'stick Vertical|Horizontal VALUE'.");
scene.Play(0.5f);
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine("> " + line);
    scene.Feed(line);
    scene.Play(2.6f);
    Console.WriteLine(scene.Status());
}
