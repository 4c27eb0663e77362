// The host's part of the game's first scene: the objects it holds, and nothing more.
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Builds the World object with its components and the main camera with its controller, and
	/// returns World.
	/// </summary>
	public static GameObject Load()
	{
		var world = new GameObject("World");
		world.AddComponent<AudioSource>();
		world.AddComponent<AudioSource>();
		world.AddComponent<World>().PlayingLocal = true;
		world.AddComponent<GameAudio>();
		world.AddComponent<ErrorReporter>();
		world.AddComponent<Store>();

		var camera = new GameObject("Main Camera");
		// Unity's Camera.main looks for an object with this tag.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(500, 100, 500);
		camera.transform.rotation = Quaternion.Euler(60, 0, 0);
		camera.AddComponent<Camera>();
		var noRot = new GameObject("NoRot");
		// NoRot and Listener are children of the camera, and the listener sits at the camera's own
		// position.
		noRot.transform.parent = camera.transform;
		var listener = new GameObject("Listener");
		listener.transform.parent = camera.transform;
		listener.transform.localPosition = Vector3.zero;
		var controller = camera.AddComponent<CameraController>();
		// These fields are set after AddComponent, which in Unity has already run Awake, so only
		// Start and later calls see them.
		controller.noRot = noRot.transform;
		controller.localListener = listener.transform;
		controller.ScrollSpeed = 10;
		return world;
	}
}
