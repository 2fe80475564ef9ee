/*
 * Logo screen whose Awake only runs the base LogoScreen setup.
 */
using UnityEngine;

public class ShamanLogo : LogoScreen
{
    public override void Awake()
    {
        base.Awake();
    }
}
