/*
 * Builds the "Resources" tab, with one row per inventory resource. Each row shows the resource's
 * icon and current count between "-" and "+" buttons that spend or add one unit. Dependencies are
 * injected in the constructor before any row can be drawn. Rows set no click action, so all
 * interaction goes through the buttons that DrawResource draws. The styles are built once here and
 * reused on every GUI pass.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Discord;
using UnityDI;
using ValroNex.Wishes;
using ValroNex.Inventories;
using ValroNex.Cheater;
using ValroNex.Extensions;

namespace ValroNex.Cheater {
  
  public class ResourcesCheaterModule: CheaterModule {
    [Dependency]
    private ResourceIcons icons;

    [Dependency]
    private ResourceInventoryController inventory;


    /// <summary>
    /// backStyle paints the row background, labelStyle draws the bold count, and buttonStyle draws
    /// the bluish +/- buttons.
    /// </summary>
    private readonly GUIStyle backStyle;
    private readonly GUIStyle labelStyle;

    private readonly GUIStyle buttonStyle;

    public ResourcesCheaterModule()
    {
      // Fills icons and inventory, which DrawResource uses on every pass.
      Core.BuildUp(this);

      var cheats = new List<Cheat>();

      this.backStyle = new GUIStyle();
      this.backStyle.alignment = TextAnchor.MiddleCenter;

      this.backStyle.normal.textColor = Color.black;
      this.backStyle.hover.textColor = Color.black;
      this.backStyle.active.textColor = Color.black;

      this.backStyle.normal.background = Tools.GenerateTexture(new Color(1f, 1f, 1f, 1f), 2, 2);
      this.backStyle.hover.background = Tools.GenerateTexture(new Color(0.8f, 0.8f, 0.8f, 1f), 2, 2);
      this.backStyle.active.background = Tools.GenerateTexture(new Color(0.4f, 0.4f, 0.4f, 1f), 2, 2);

      this.labelStyle = new GUIStyle();
      this.labelStyle.alignment = TextAnchor.MiddleCenter;

      this.labelStyle.normal.textColor = Color.black;
      this.labelStyle.hover.textColor = Color.black;
      this.labelStyle.active.textColor = Color.black;

      this.labelStyle.fontSize = 20;
      this.labelStyle.fontStyle = FontStyle.Bold;

      this.labelStyle.normal.background = Tools.GenerateTexture(new Color(1f, 1f, 1f, 1f), 2, 2);
      this.labelStyle.hover.background = Tools.GenerateTexture(new Color(0.8f, 0.8f, 0.8f, 1f), 2, 2);
      this.labelStyle.active.background = Tools.GenerateTexture(new Color(0.4f, 0.4f, 0.4f, 1f), 2, 2);

      this.buttonStyle = new GUIStyle();
      this.buttonStyle.alignment = TextAnchor.MiddleCenter;

      this.buttonStyle.normal.textColor = Color.black;
      this.buttonStyle.hover.textColor = Color.black;
      this.buttonStyle.active.textColor = Color.black;

      this.buttonStyle.normal.background = Tools.GenerateTexture(new Color(.8f, .8f, 1f, 1f), 2, 2);
      this.buttonStyle.hover.background = Tools.GenerateTexture(new Color(.6f, .6f, .8f, 1f), 2, 2);
      this.buttonStyle.active.background = Tools.GenerateTexture(new Color(.6f, .6f, .8f, 1f), 2, 2);


      this.buttonStyle.fontSize = 20;
      this.buttonStyle.fontStyle = FontStyle.Bold;

      // Each row draws the Resource value passed to DrawResource, and the click overlay is turned
      // off because the row draws its own buttons.
      cheats.Add(new Cheat {
        Name = "Add Apple",
        DrawClickOverlay = false,
        OnDraw = r => this.DrawResource(r, Resource.Apple),
      });

      cheats.Add(new Cheat {
        Name = "Add Pear",
        DrawClickOverlay = false,
        OnDraw = r => this.DrawResource(r, Resource.Carrot),
      });

      cheats.Add(new Cheat {
        Name = "Add Flower",
        DrawClickOverlay = false,
        OnDraw = r => this.DrawResource(r, Resource.Chamomile),
      });

      cheats.Add(new Cheat {
        Name = "Add Blueberry",
        DrawClickOverlay = false,
        OnDraw = r => this.DrawResource(r, Resource.Blueberry),
      });

      cheats.Add(new Cheat {
        Name = "Add Peas",
        DrawClickOverlay = false,
        OnDraw = r => this.DrawResource(r, Resource.Pea),
      });

      cheats.Add(new Cheat {
        Name = "Add Water",
        DrawClickOverlay = false,
        OnDraw = r => this.DrawResource(r, Resource.Drop),
      });

      cheats.Add(new Cheat {
        Name = "Add Maracas",
        DrawClickOverlay = false,
        OnDraw = r => this.DrawResource(r, Resource.Maracas),
      });

      cheats.Add(new Cheat {
        Name = "Add Sponge",
        DrawClickOverlay = false,
        OnDraw = r => this.DrawResource(r, Resource.Sponge),
      });

      cheats.Add(new Cheat {
        Name = "Add Comb",
        DrawClickOverlay = false,
        OnDraw = r => this.DrawResource(r, Resource.Comb),
      });

      cheats.Add(new Cheat {
        Name = "Add Ball",
        DrawClickOverlay = false,
        OnDraw = r => this.DrawResource(r, Resource.Ball),
      });

      cheats.Add(new Cheat {
        Name = "Add Tools",
        DrawClickOverlay = false,
        OnDraw = r => this.DrawResource(r, Resource.Toolbox),
      });

      cheats.Add(new Cheat {
        Name = "Add HorseShoe",
        DrawClickOverlay = false,
        OnDraw = r => this.DrawResource(r, Resource.Horseshoe),
      });

      // Row order follows the order in which the cheats were added to the list.
      this.Cheats = cheats.ToArray();

    }

    public override bool IsActive => SceneManager.GetActiveScene().name.Equals("Farm");

    public override string Name => "Resources";

    private void DrawResource(Rect r, Resource resource)
    {
      // Cuts a strip 0.75 × row height wide from each side. In an 80-pixel-high row, each strip is
      // 60 wide: the left one holds "-" and the right one holds "+".
      var panels = r.CutFromLeft(r.height * 0.75f);
      var rightPanels = r.CutFromRight(r.height * 0.75f);

      // Looks up the sprite for this resource and uses its texture and its rectangle inside that
      // texture.
      var sprite = this.icons.GetSprite(resource);
      
      // DrawTextureWithTexCoords expects normalised 0..1 coordinates, so the sprite's pixel rect
      // is divided by the texture size. For example, a 128×128 sprite at (256, 0) in a 1024×512
      // texture gives (0.25, 0, 0.125, 0.25).
      var textureRect = new Rect(
        x: sprite.textureRect.x / sprite.texture.width,
        y: sprite.textureRect.y / sprite.texture.height,
        width: sprite.textureRect.width / sprite.texture.width,
        height: sprite.textureRect.height / sprite.texture.height
      );

      var aspect = textureRect.width / textureRect.height;
      // The icon takes the full row height and a width scaled by aspect. The rest of the remaining
      // area becomes the count label.
      var content = panels[1].CutFromLeft(r.height * aspect);

      var textureRegion = content[0];
      var label = content[1];
      var minus = panels[0].CutBorder(5);
      var plus = rightPanels[0].CutBorder(5);

      // Paints the background first, then the icon, label and buttons on top.
      GUI.Label(r, string.Empty, backStyle);
      GUI.DrawTextureWithTexCoords(textureRegion, sprite.texture, textureRect);

      // Reads the current count through the inventory indexer on every pass, so changes show right
      // away.
      var text = string.Format("{0}", this.inventory[resource]);
      
      GUI.Label(label, text, labelStyle);

      if (GUI.Button(plus, "+", buttonStyle)) {
        // Each click changes the count by exactly one unit.
        this.inventory.Add(resource, 1);
      }

      if(GUI.Button(minus, "-", buttonStyle)) {
        this.inventory.Spend(resource, 1);
      }
    }

  }
}
