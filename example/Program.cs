using System;
using UnityEngine;

/// <summary>
/// Starts the game in SCENE ("Menu" when none is given) and reads commands from standard input,
/// one a line, until the input ends or the game quits.
/// </summary>
static class Program
{
    static int Main(string[] _sArgs)
    {
        string sScene = "Menu";
        bool bAutoPlay = false;
        foreach (string sArg in _sArgs)
        {
            if ("--autoplay" == sArg)
            {
                bAutoPlay = true;
            }
            else
            {
                sScene = sArg;
            }
        }
        Host kHost = new Host(Console.Out);
        kHost.Start(sScene, bAutoPlay);
        string sLine;
        while (!Engine.Quitting && null != (sLine = Console.ReadLine()))
        {
            try
            {
                kHost.Execute(sLine);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
            {
                Console.WriteLine(e.Message);
            }
        }
        return 0;
    }
}
