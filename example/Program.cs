using System;

// Loads the level, then runs one frame for each command line and prints the state after it.
Level.Load();
Console.WriteLine(Level.State());
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine(Level.Run(line) ? Level.State() : Level.Commands);
}
