/*
 * Builds the sandbox scene by hand and plays it. It registers a Game scene load, creates the
 * project context, and inside a deferred-Awake block adds the scene context with the sandbox
 * installer, the left screen, a kinematic player and a wide trigger spike five units below the
 * player. The test checks the bindings resolve without errors, moves the player with simulated
 * keys, then lets it fall onto the spike, which logs "you died" and loads Game.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Zenject;

public class SandboxTests : StageTest
{
    [Fact]
    public void SandboxBindsItsPlayerMovesFallsAndTheSpikeReloadsTheGame()
    {
        bool gameLoaded = false;
        SceneManager.RegisterScene("Game", () => gameLoaded = true);
        ProjectContext.Create(ScriptableObject.CreateInstance<ProjectInstaller>());
        SceneContext context;
        PlayerController player;
        // Awake calls wait until the block is disposed, so the context installs only after every
        // object below exists.
        using (PlayerLoop.DeferAwake())
        {
            var contextGO = Obj("SceneContext");
            context = contextGO.AddComponent<SceneContext>();
            context.Installers.Add(contextGO.AddComponent<SandboxInstaller>());
            Add<LeftScreenController>("LeftScreen");
            player = Add<PlayerController>("Player", null, 0, 0);
            player.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
            player.gameObject.AddComponent<BoxCollider2D>().size = Vector2.one;
            player.speed = 6;
            player.fallSpeed = 3;
            var spike = Add<SpikeTrigger>("Spike", null, 0, -5);
            var spikeArea = spike.gameObject.AddComponent<BoxCollider2D>();
            spikeArea.size = new Vector2(20, 1);
            spikeArea.isTrigger = true;
        }
        Assert.DoesNotContain(Debug.Messages, m => m.type is LogType.Error or LogType.Exception);
        Assert.NotNull(context.Container.Resolve<SoundMgr>());
        Assert.NotNull(context.Container.Resolve<TipsModule>());
        Assert.Same(Object.FindObjectOfType<LeftScreenController>(), context.Container.Resolve<LeftScreenController>());

        // Thirty frames of D move the player right past x 2.5 while it falls below y -1, not yet
        // reaching the spike at -5.
        Input.PressKey(KeyCode.D);
        PlayerLoop.Run(30);
        Input.ReleaseKey(KeyCode.D);
        var afterRight = player.transform.position;
        Assert.True(afterRight.x > 2.5f);
        Assert.True(afterRight.y < -1f);
        Assert.False(gameLoaded);

        Input.PressKey(KeyCode.A);
        PlayerLoop.Run(10);
        Input.ReleaseKey(KeyCode.A);
        // Ten frames of A move it back by more than half a unit.
        Assert.True(player.transform.position.x < afterRight.x - 0.5f);

        // Sixty more frames of falling bring it onto the spike trigger.
        PlayerLoop.Run(60);
        Assert.Contains(Debug.Messages, m => m.message == "you died");
        Assert.True(gameLoaded);
    }
}
