/*
 * Developer menu page with four buttons that add or spend 100 or 1000 diamonds through the
 * injected user controller; the same two methods are also registered as named command handlers.
 */
using ValroNex.User;
using UnityDI;
using Discord;
using Opencoding.CommandHandlerSystem;
using System.Collections.Generic;

namespace ValroNex.Cheater
{		
	public class CurrencyCheaterModule : CheaterModule
	{
		[Dependency]
		private UserController userController;

		public override string Name { get { return "Currency"; } }

		public CurrencyCheaterModule ()
		{
			// BuildUp must run before any cheat fires because it is the only step here that can
			// fill the [Dependency] field userController.
			Core.BuildUp (this);
			CommandHandlers.RegisterCommandHandlers (this);
			
			var cheatsList = new List<Cheat> ();
			
			cheatsList.Add (new Cheat {
				Name = "Add 100 diamonds",
				OnClicked = () => AddDiamonds(100)
			});
			
			cheatsList.Add (new Cheat {
				Name = "Add 1000 diamonds",
				OnClicked = () => AddDiamonds(1000)
			});

			cheatsList.Add (new Cheat {
				Name = "Spend 100 diamonds",
				OnClicked = () => SpendDiamonds(100)
			});

			cheatsList.Add (new Cheat {
				Name = "Spend 1000 diamonds",
				OnClicked = () => SpendDiamonds(1000)
			});

			Cheats = cheatsList.ToArray ();
		}

		[CommandHandler(Name = "AddDiamonds")]
		private void AddDiamonds (int number)
		{
			userController.AddDiamonds (number, "cheats", null, true);
		}

		[CommandHandler(Name = "SpendDiamonds")]
		private void SpendDiamonds (int number)
		{
			userController.SpendDiamonds (number, "cheats", null, true);
		}
	}
}
