/*
 * Lists the named scenes as a protobuf-net enum whose ProtoEnum values fix each wire number.
 */
namespace sylefen
{
    /// <summary>
    /// The numbers are not contiguous: 5, 7, 10 and 11 have no name. There is no member for 0
    /// either, so default(Scene) holds a value that none of these names match.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"Scene")]
    public enum Scene
    {
        [global::ProtoBuf.ProtoEnum(Name=@"CLAN", Value=1)]
        CLAN = 1,
        [global::ProtoBuf.ProtoEnum(Name=@"COLLECTION", Value=2)]
        COLLECTION = 2,
        [global::ProtoBuf.ProtoEnum(Name=@"FRIEND", Value=3)]
        FRIEND = 3,
        [global::ProtoBuf.ProtoEnum(Name=@"GAME", Value=4)]
        GAME = 4,
        [global::ProtoBuf.ProtoEnum(Name=@"LAB", Value=6)]
        LAB = 6,
        [global::ProtoBuf.ProtoEnum(Name=@"LOBBY", Value=8)]
        LOBBY = 8,
        [global::ProtoBuf.ProtoEnum(Name=@"LOGIN", Value=9)]
        LOGIN = 9,
        [global::ProtoBuf.ProtoEnum(Name=@"RANKING", Value=12)]
        RANKING = 12,
        [global::ProtoBuf.ProtoEnum(Name=@"SETTING", Value=13)]
        SETTING = 13,
        [global::ProtoBuf.ProtoEnum(Name=@"SHOP", Value=14)]
        SHOP = 14,
    }

}
