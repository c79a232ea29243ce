/*
 * Adds one debug button that sends a mail through the injected Email service with an attachment of
 * one heart. It overrides only Name, so its activity and ordering come from the CheaterModule
 * defaults.
 */
using Discord;
using ValroNex.Email;
using UnityDI;
using UnityEngine;

namespace ValroNex.Cheater
{
    internal class EmailCheaterModule : CheaterModule
    {
#pragma warning disable 0649
        [Dependency]
        private Email.Email email;
#pragma warning restore 0649

        public EmailCheaterModule() : base()
        {
            Core.BuildUp(this);

            Cheats = new Cheat[]
            {
                new Cheat
                {
                    Name = "Send",
                    OnClicked = () =>
                                {
                                    // Each click builds a new attachment with count 1 and name and
                                    // type both "heart", then passes it to Send with the fixed
                                    // "1003" and "gift" arguments.
                                    var attach = new Attach
                                    {
                                        count = 1,
                                        name = "heart",
                                        type = "heart"
                                    };

                                    email.Send("1003", "gift", attach);
                                }
                }
            };
        }

        public override string Name
        {
            get
            {
                return "Mail";
            }
        }
    }
}
