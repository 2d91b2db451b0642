using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine with the example's scenes and prefabs.</summary>
public abstract class Scene
{
    protected Scene()
    {
        Program.Register();
        Host.Reset();
    }

    protected static GameObject Find(string name)
    {
        return Host.ActiveObjects.FirstOrDefault(go => go.name == name);
    }

    protected static string Text(string name)
    {
        return Find(name).GetComponent<Text>().text;
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Frame();
    }

    /// <summary>A UI event, as the example's commands send it, then a frame.</summary>
    protected static void Send(string method, string arg = null)
    {
        Assert.NotEqual(0, Host.Dispatch(method, arg));
        Host.Frame();
    }
}
