using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Scratch
{
	private readonly ITestOutputHelper o;
	public Scratch(ITestOutputHelper o) { this.o = o; }

	[Fact]
	public void Hold()
	{
		Game.Play();
		o.WriteLine($"t {Time.time} allow {CarsCannon.Instance.allowInput} running {GameManager.Instance.gameIsRunning} board {Game.Board}");
		EngineHost.SetMousePosition(new Vector3(540, 960, 0));
		EngineHost.SetMouseButton(0, true);
		for (int i = 0; i < 20; i++)
		{
			EngineHost.Step(Player.Frame);
			o.WriteLine($"t {Time.time} allow {CarsCannon.Instance.allowInput} combo {ComboController.Instance.combo} used {Game.Cars.Count(c => c.used)} trans {GameManager.Instance.transitionToAnotherPlatform}");
		}
	}
}
