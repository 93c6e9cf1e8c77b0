// The host's part: BepInEx adds the plugin, then Rain World, with More Slugcats on, inits its mods.
using UnityEngine;

// Created first so its OnEnable runs before the game inits mods.
new GameObject().AddComponent<OpenTheGates.Plugin>();
ModManager.MSC = true;
new RainWorld().OnModsInit();
