/*
 * Builds a friend's house. Four rooms are scrolled by a BGScroller, and a UI holds a like toggle,
 * views, likes and a home button. A GameSocialManager gets the evolution tree, a pet pivot at y
 * -40, the scroller and the UI controller. Shop data, notes and sound follow.
 */
using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        // A friend's house: their rooms, their pet and the counts.
        private static void Social()
        {
            Camera();
            var bg = Go("BG");
            // Rooms sit 180 apart: the bedroom at -180, the kitchen at 0, the playroom at 180 and
            // the bathroom at 360.
            var rooms = new List<Room>
            {
                Room<RoomOther>(bg.transform, TypeRooms.Bedroom, -180), Room<RoomOther>(bg.transform, TypeRooms.Kitchen, 0),
                Room<RoomOther>(bg.transform, TypeRooms.Playroom, 180), Room<RoomOther>(bg.transform, TypeRooms.Bathroom, 360)
            };
            var scroller = Add<BGScroller>(bg, "scrollObjects", rooms, "scrollSpeed", 900f);
            var ui = Go("UI");
            // The like toggle starts showing the like_off sprite.
            var like = Button<ActionUISwap>("Like", ui.transform, "like_off", 60, -140);
            Set(like, "spriteOn", Art.Sprite("like_on"));
            Set(like, "spriteOff", Art.Sprite("like_off"));
            var controller = Add<UISocialController>(ui, "buttonLike", like, "nameText", Text("Name", ui.transform, "", 0, 140),
                "views", Text("Views", ui.transform, "0", -40, 120), "likes", Text("Likes", ui.transform, "0", 40, 120),
                "goBack", Button("GoHome", ui.transform, "home", -70, -140));
            Add<GameSocialManager>(Go("GameSocialManager"), "evolutionTree", Data.Tree, "pivotPix", Go("PivotPix", null, 0, -40).transform,
                "bgScroller", scroller, "ui", controller);
            Add<ManagerShop>(Go("ManagerShop"), "food", Data.Foods, "furnitureData", Data.Furniture, "simpleObjects", Data.SimpleObjects);
            Notes();
            Sound();
        }
    }
}
