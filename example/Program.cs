// The start: does the game's part for one map. Usage: [size] [level]
using System;

if (args.Length > 0)
    RandomMap.Variables["mapSize"] = args[0];
if (args.Length > 1)
    RandomMap.Variables["playerLevel"] = args[1];
RandomMap.ExternalObjects["ClitusSpawn"] = "Quest_Area_A";
RandomMap.ExternalObjects["ClitusEscort"] = "Quest_Area_A";

new RMScript().Main();
foreach (string line in RandomMap.Log)
    Console.WriteLine(line);
