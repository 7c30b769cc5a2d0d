// The start: loads the start scene, then plays the Unity player from commands typed on standard input.
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        LoadScene();
        Player.Run(Console.In);
    }

    // The start scene: the camera playing the background music, and Main.
    public static void LoadScene()
    {
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        var music = camera.AddComponent<AudioSource>();
        music.clip = new AudioClip { name = "music" };
        music.loop = true;
        music.Play();
        new GameObject("Main").AddComponent<Main>();
    }
}
