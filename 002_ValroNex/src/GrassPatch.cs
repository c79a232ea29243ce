/*
 * Builds a building view whose first renderer shows a grass mesh generated at activation from this
 * object's serialized count and scale.
 */
using UnityDI;
using Discord;
using UnityEngine;
using ValroNex.Farm.MapObjects.Buildings;
using ValroNex.Farm.Info;

public class GrassPatch : BuildingView
{
    [SerializeField]
    private GameObject grassPrefab;
    [SerializeField]
    private int grassNumber;
    [SerializeField]
    private int grassScale;
    

    [Dependency]
    protected Reference<ValroNex.GrassGenerator> grassGenerator;

    public override void Activate(BuildingController info)
    {
        base.Activate(info);

        // The base class activates first. Then the mesh of the first entry in renderers is
        // replaced. The int grassScale becomes the float scaleFactor.
        renderers[0].GetComponent<MeshFilter>().mesh = grassGenerator.Value.GenerateGrassPatch(grassNumber, grassScale);
    }
}
