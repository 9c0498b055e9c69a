using DALRARA.SwitchBlade.Sorting;
using DALRARA.SwitchBlade.Util;
using UnityEngine;
using Xunit;
using Zenject;

public class SortingAndFadingTests : EngineTest
{
    private class LayerProvider : ISortingLayerProvider
    {
        public readonly ObservableStruct<int> Layer = new ObservableStruct<int>(3);

        public IObservableValue<int> SortingLayerId
        {
            get { return Layer; }
        }
    }

    private class ArtRoot : SortedArtRoot
    {
    }

    [Fact]
    public void ArtRootsGetSortingOrdersBySuborderThenHierarchy()
    {
        LayerProvider provider = new LayerProvider();
        DiContainer container = new DiContainer();
        container.Bind<ArtLayerSorterFactory>().AsSingle();
        container.Bind<ISortingLayerProvider>().FromInstance(provider);
        GameObject scene = new GameObject("Art");
        scene.AddComponent<GameObjectContext>().Construct(container);

        SpriteRenderer[] front = Art(scene.transform, "Front", 1, 2);
        SpriteRenderer[] back = Art(scene.transform, "Back", 0, 2);
        SpriteRenderer[] middle = Art(scene.transform, "Middle", 0, 1);
        Engine.Run(2);
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Orders(back[0], back[1], middle[0], front[0], front[1]));
        Assert.Equal(3, front[1].sortingLayerID);

        middle[0].transform.parent.SetSiblingIndexWithCallbacks(0);
        Engine.Step();
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Orders(middle[0], back[0], back[1], front[0], front[1]));

        back[0].transform.parent.GetComponent<ArtRoot>().Subordering = 2;
        provider.Layer.UpdateValue(5);
        Engine.Step();
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Orders(middle[0], front[0], front[1], back[0], back[1]));
        Assert.Equal(5, back[1].sortingLayerID);

        front[0].transform.parent.gameObject.SetActive(false);
        Engine.Step();
        Assert.Equal(new[] { 0, 1, 2 }, Orders(middle[0], back[0], back[1]));
    }

    private static SpriteRenderer[] Art(Transform parent, string name, int suborder, int count)
    {
        GameObject root = new GameObject(name);
        root.transform.SetParent(parent);
        root.AddComponent<ArtRoot>().Subordering = suborder;
        SpriteRenderer[] renderers = new SpriteRenderer[count];
        for (int i = 0; i < count; i++)
        {
            renderers[i] = new GameObject(name + i).AddComponent<SpriteRenderer>();
            renderers[i].transform.SetParent(root.transform);
        }
        return renderers;
    }

    private static int[] Orders(params Renderer[] renderers)
    {
        return System.Array.ConvertAll(renderers, r => r.sortingOrder);
    }
}
