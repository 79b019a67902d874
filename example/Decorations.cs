// The decorations that LevelGeneration puts in the rooms' decor places, each a prefab with the
// decoration scripts that make it grow, shimmer, spin or pulse.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    static List<GameObject> Decorations()
    {
        GameObject plant = Decoration("Plant");
        plant.AddComponent<AltMaterial>().material = new Material((Shader)null) { name = "Autumn", color = Color.red };
        plant.AddComponent<ColorShimmer>();
        RandomizeProperty randomShimmer = plant.AddComponent<RandomizeProperty>();
        randomShimmer.component = "ColorShimmer";
        randomShimmer.property = "frequency";
        randomShimmer.min = 0.05f;
        randomShimmer.max = 0.3f;

        GameObject bush = Decoration("Bush");
        CoolTree crown = bush.AddComponent<CoolTree>();
        // Each tree script is handed one child leaf under its own decoration. The offset is local,
        // so the bush leaf sits two units above the bush's pivot.
        crown.leaf = Leaf(bush, Vector3.up * 2f);
        crown.leafsAmount = 8;

        GameObject fir = Decoration("Fir");
        CoolTree2 layers = fir.AddComponent<CoolTree2>();
        layers.leaf = Leaf(fir, Vector3.up);
        layers.leafsAmount = 8;
        layers.leafsGetSmaller = true;

        GameObject puff = Decoration("Puff Tree");
        CoolTree3 puffs = puff.AddComponent<CoolTree3>();
        puffs.leaf = Leaf(puff, Vector3.up * 2f);
        puffs.leafsAmount = 8;
        puffs.randomPosition = true;

        GameObject cloud = Decoration("Cube Cloud");
        CoolTree4 cubes = cloud.AddComponent<CoolTree4>();
        // The cube is a prefab of its own, made by Decoration rather than as a child of the cloud.
        // The returned list leaves it out, so the cloud's script is the only holder of it. Its
        // Pulsing script goes on that prefab and not on the cloud.
        cubes.prefab = Decoration("Cube");
        cubes.prefab.AddComponent<Pulsing>();
        cubes.xAmount = 3;
        cubes.yAmount = 3;
        cubes.zAmount = 3;
        // The three amounts of 3 give 3 × 3 × 3 = 27 as the largest number of cubes, with spacing
        // 0.5 and a chance of 0.5 for each one.
        cubes.space = 0.5f;
        cubes.chanceOfBeing = 0.5f;

        GameObject fan = Decoration("Fan");
        // The fan has one leaf, one unit up. DuplicateAndRotate gets that leaf as its target, and
        // Spin turns the whole fan.
        fan.AddComponent<DuplicateAndRotate>().target = Leaf(fan, Vector3.up);
        fan.AddComponent<Spin>();

        GameObject rock = Decoration("Rock");
        // The mesh is a tetrahedron. Vertices 0, 1 and 2 form the base at height 0 and vertex 3 is
        // the apex at (0, 1, 0). The twelve indices make four triangles: the base (0, 1, 2) and
        // three sides that each use the apex.
        rock.AddComponent<MeshFilter>().sharedMesh = new Mesh
        {
            name = "Rock",
            vertices = new[] { new Vector3(-0.5f, 0f, -0.5f), new Vector3(0.5f, 0f, -0.5f), new Vector3(0f, 0f, 0.5f), new Vector3(0f, 1f, 0f) },
            triangles = new[] { 0, 1, 2, 0, 3, 1, 1, 3, 2, 2, 3, 0 }
        };
        rock.AddComponent<RandomizeMesh>();

        GameObject spiral = Decoration("Spiral Tree");
        RotatingTree twist = spiral.AddComponent<RotatingTree>();
        twist.leaf = Leaf(spiral, Vector3.up);
        // Here Spin goes on the leaf itself, so each copy of the leaf turns, unlike the fan, which
        // turns whole.
        twist.leaf.AddComponent<Spin>();
        twist.leafsAmount = 8;
        twist.randomRotation = true;

        GameObject crystal = Decoration("Crystal");
        crystal.AddComponent<ShakeSpin>();

        GameObject tree = Decoration("Tree");
        Tree grow = tree.AddComponent<Tree>();
        // The trunk sits at the decoration's origin and the top two units above it. The script is
        // given their transforms, not the objects.
        grow.treeTrunk = Leaf(tree, Vector3.zero).transform;
        grow.top = Leaf(tree, Vector3.up * 2f).transform;

        // The decorations come back in a fixed order. The cloud's Cube prefab is not among them.
        return new List<GameObject> { plant, bush, fir, puff, cloud, fan, rock, spiral, crystal, tree };
    }

    static GameObject Decoration(string name)
    {
        // Every decoration, and so the cloud's cube as well, gets a MeshRenderer on top of what
        // Engine.Prefab returns.
        GameObject go = Engine.Prefab(name);
        go.AddComponent<MeshRenderer>();
        return go;
    }

    // A part of a decoration that its script copies, turns or stretches.
    static GameObject Leaf(GameObject decoration, Vector3 position)
    {
        GameObject leaf = Make("Leaf", decoration);
        // The position is local, so the offsets passed in are measured from the decoration's
        // pivot.
        leaf.transform.localPosition = position;
        leaf.AddComponent<MeshRenderer>();
        return leaf;
    }
}
