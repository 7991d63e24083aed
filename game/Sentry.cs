/*
 * A Soldier subclass that, on Awake, hands its held weapon to the SetupSoldier component on the
 * same object.
 */
using UnityEngine;
using GameConditions;

public class Sentry : Soldier
{
    public UnityEngine.GameObject Prefab;
    public bool weld3;

    public override void Awake()
    {
        base.Awake();
        this.GetComponent<SetupSoldier>().gun = this.inHand;
    }

    public override void Main()
    {
        base.Main();
    }
}
