global using System.Linq;
global using Example;
global using UnityEngine;
global using Xunit;
global using static Game.Tests.Play;
