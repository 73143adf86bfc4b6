/*
 * Base for modules that register themselves with GameSystem on construction so they receive
 * updates.
 */
using UnityEngine;

public class GameModule
{
    public GameModule()
    {
        GameSystem.GetInst().AddModule(this);
    }

    public virtual void Update()
    {

    }
}
