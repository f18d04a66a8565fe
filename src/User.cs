using System;
using System.Collections.Generic;
using Firebase.Database;
using LitJson;

/// <summary>
/// The player's record in the database: name, pet and rooms.
/// </summary>
[Serializable]
public class User
{
    public string username;
    public string pix;
    public List<RoomStored> rooms;
    public string idKey;

    public static User Deserialize(DataSnapshot snapshot)
    {
        return JsonMapper.ToObject<User>(snapshot.GetRawJsonValue());
    }

    public string Serialize()
    {
        return JsonMapper.ToJson(this);
    }
}
