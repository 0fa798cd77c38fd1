// Part of the stand-in for Unity's engine library (UnityEngine.dll): the player program and the
// tests read the state the stand-in keeps (materials, animations, sounds, controls drawn).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Player")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Game.Tests")]
