/*
 * Builds every named decoration from the level generator's list at one spot and lets them run. It
 * compares a snapshot taken two steps in with the state twenty steps later, checking that each
 * decoration's own script has changed it. A second test fires the pistol and waits for the ejected
 * casing's sound pitch to move off 1.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DecorationTests : Game
{
    [Fact]
    public void EveryDecorationOfTheFloorDoesWhatItsScriptsSay()
    {
        StartRun();
        LevelGeneration level = All<LevelGeneration>().Single();
        // First throws if no decoration has the name, so a renamed prefab fails here rather than
        // at an assert. Every decoration goes at the same offset, (-8, 0, 8).
        System.Func<string, GameObject> place = name => Place(level.decorations.First(d => d.name == name), new Vector3(-8f, 0f, 8f));
        GameObject plant = place("Plant");
        GameObject bush = place("Bush");
        GameObject fir = place("Fir");
        GameObject puff = place("Puff Tree");
        GameObject cloud = place("Cube Cloud");
        GameObject fan = place("Fan");
        GameObject rock = place("Rock");
        GameObject spiral = place("Spiral Tree");
        GameObject crystal = place("Crystal");
        GameObject tree = place("Tree");
        // Two steps let each decoration set itself up before the baseline values are read. The
        // twenty steps that follow must then show motion, shimmer, spin or growth.
        Host.Step(2);
        Color shimmer = plant.renderer.material.color;
        Quaternion[] turns = { fan.transform.rotation, crystal.transform.rotation, fir.transform.GetChild(2).rotation };
        Vector3[] leaves = bush.GetComponentsInChildren<Transform>().Select(t => t.position).ToArray();
        Vector3 puffed = puff.transform.GetChild(3).localScale;
        Transform cube = cloud.transform.GetChild(0);
        Vector3 cubeScale = cube.localScale;
        Host.Step(20);

        Assert.NotEqual(shimmer, plant.renderer.material.color);
        Assert.InRange(plant.GetComponent<ColorShimmer>().frequency, 0.05f, 0.3f);
        // The frequency must land in [0.05, 0.3] but not be exactly 0.1, so a value left
        // unrandomised fails.
        Assert.NotEqual(0.1f, plant.GetComponent<ColorShimmer>().frequency);
        Assert.Equal(9, bush.transform.childCount);
        Assert.NotEqual(leaves, bush.GetComponentsInChildren<Transform>().Select(t => t.position).ToArray());
        Assert.Equal(9, fir.transform.childCount);
        Assert.False(fir.transform.GetChild(0).gameObject.activeSelf);
        Assert.NotEqual(turns[2], fir.transform.GetChild(2).rotation);
        Assert.NotEqual(puffed, puff.transform.GetChild(3).localScale);
        Assert.InRange(cloud.transform.childCount, 1, 27);
        Assert.NotEqual(cubeScale, cube.localScale);
        Assert.Equal(4, fan.transform.childCount);
        Assert.Equal(180f, fan.transform.GetChild(2).localEulerAngles.y, 1);
        Assert.NotEqual(turns[0], fan.transform.rotation);
        // This compares against the prefab's shared mesh. It holds only if the placed rock got its
        // own reshaped mesh and the prefab asset was left unchanged.
        Assert.NotEqual(level.decorations.First(d => d.name == "Rock").GetComponent<MeshFilter>().sharedMesh.vertices, rock.GetComponent<MeshFilter>().sharedMesh.vertices);
        Assert.All(spiral.GetComponentsInChildren<Spin>(), s => Assert.InRange(s.speed, 45f, 360f));
        Assert.Equal(8, spiral.GetComponentsInChildren<Spin>().Length);
        Assert.NotEqual(turns[1], crystal.transform.rotation);
        Tree grown = tree.GetComponent<Tree>();
        Assert.InRange(grown.treeTrunk.localScale.y, 1f, 2f);
        // The top sits at twice the trunk height, to 3 decimals. For example, a trunk scaled to
        // 1.5 puts the top at 3.0.
        Assert.Equal(grown.treeTrunk.localScale.y * 2f, grown.top.localPosition.y, 3);
    }

    [Fact]
    public void CasingsFromThePistolClinkWhenTheyLand()
    {
        StartRun();
        Host.Press(KeyCode.Mouse0);
        GameObject casing = Engine.SceneObjects().First(g => g.name == "Shell(Clone)");
        // Pitch stays at 1 until the casing lands. The loop waits up to 120 steps for it to
        // change, and then expects a value within ±0.1 of 1.
        StepUntil(() => casing.GetComponent<AudioSource>().pitch != 1f, 120);
        Assert.InRange(casing.GetComponent<AudioSource>().pitch, 0.9f, 1.1f);
    }
}
