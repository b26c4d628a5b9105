using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Game.Tests
{
	public class ItemTests
	{
		readonly ITestOutputHelper log;
		public ItemTests(ITestOutputHelper log) { this.log = log; }

		[Fact]
		public void Scratch()
		{
			string output = Play.Run("wait 5\nclick ButtonNewGame\nwait 2\nclick NameField\ntype Bob\nclick ButtonStart\nwait 400\n");
			var sw = new System.IO.StringWriter(); var before = Console.Out; Console.SetOut(sw);
			try {
				foreach (GameObject g in Engine.AllSceneObjects())
				{
					var names = string.Join(",", g.GetComponents(typeof(MonoBehaviour)).Select(c => c.GetType().Name));
					if (g.name.StartsWith("ShopSquare")) continue; if (names.Contains("Chest") || names.Contains("Pickupable") || names.Contains("Edible") || names.Contains("Altar") || names.Contains("InteractionHandler") || g.name.ToLower().Contains("shop("))
						Console.WriteLine(g.name + " [" + names + "] active=" + g.activeInHierarchy + " pos=" + g.transform.position + " parent=" + (g.transform.parent ? g.transform.parent.name : "-"));
				}
				Console.WriteLine("shop? " + (WorldFunctions.activeFloor.rooms.Any(r => r != null && r.detailType != null && r.detailType.specialRoomType == SpecialRoomType.Shop)));
			} catch (Exception e) { Console.WriteLine("EXC " + e); }
			finally { Console.SetOut(before); }
			log.WriteLine(sw.ToString());
		}
	}
}
