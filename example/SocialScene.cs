using System.Collections.Generic;
using UnityEngine;
using static Example.Build;

namespace Example
{
    public static partial class Scenes
    {
        private static RoomOther OtherRoom(Transform parent, TypeRooms type, float x)
        {
            var go = Go(type.ToString(), parent, x, 0);
            return Add<RoomOther>(go, "_room", type,
                "initWall", "Wall" + type, "wall", Image("Wall", go.transform, null, 0, 40),
                "initFloor", "Floor" + type, "floor", Image("Floor", go.transform, null, 0, -60),
                "initObjectLeft", "Left" + type, "objectLeft", Image("ObjectLeft", go.transform, null),
                "initObjectright", "Right" + type, "objectRight", Image("ObjectRight", go.transform, null),
                "curveObject", Curve(0, 0, 0.5f, 0.2f, 1, 0));
        }

        // A friend's house: their rooms, their pet and the counts.
        private static void Social()
        {
            Camera();
            var bg = Go("BG");
            var rooms = new List<Room>
            {
                OtherRoom(bg.transform, TypeRooms.Bedroom, -180), OtherRoom(bg.transform, TypeRooms.Kitchen, 0),
                OtherRoom(bg.transform, TypeRooms.Playroom, 180), OtherRoom(bg.transform, TypeRooms.Bathroom, 360)
            };
            var scroller = Add<BGScroller>(bg, "scrollObjects", rooms, "scrollSpeed", 900f);
            var ui = Go("UI");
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
