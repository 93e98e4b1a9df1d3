using ExitGames.Client.Photon;


/// <summary>
/// Available server (types) for internal connection.
/// </summary>
public enum ServerConnection {
    /// <summary>
    /// Implicit values follow declaration order: MasterServer 0, GameServer 1, NameServer 2.
    /// Anything storing or comparing these as integers depends on that order, so add new members at
    /// the end.
    /// </summary>
    MasterServer,
    GameServer,  
    NameServer
}


/// <summary>
/// Kinds of join operations used internally.
/// </summary>
internal enum JoinType
{
    /// <summary>
    /// Implicit values 0 to 3 follow declaration order. Adding a new kind at the end keeps the
    /// existing numbers unchanged.
    /// </summary>
    CreateGame,
    JoinGame,
    JoinRandomGame,
    JoinOrCreateOnDemand
}


/// <summary>
/// Values are explicit and byte-sized, so reordering members does not change their numbers. None is
/// 255, the byte maximum, rather than the next free value. A new type should take an unused number
/// below it.
/// </summary>
public enum CustomAuthenticationType : byte
{
    /// <summary>Use a custom authentification service. Currently the only implemented option.</summary>
    Custom = 0,
    
    /// <summary> Authenticates users by their Steam Account. Set auth values accordingly!</summary>
    Steam = 1,
   
    /// <summary>Authenticates users by their Facebook Account. Set auth values accordingly! See also remarks on AuthValues.Token!</summary>
    Facebook = 2,
    
    /// <summary>Disables custom authentification. Same as not providing any AuthenticationValues for connect (more precisely for: Client.AuthValues).</summary>
    None = byte.MaxValue
}


/// <summary>
/// Each region is its own bit, so regions combine with |. For example, eu | jp is 0x9, and a
/// further region would need 0x20. The suppression only silences a naming rule in code analysis and
/// has no effect on the values.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
[System.Flags]
public enum CloudRegionFlag
{   
    /// <summary>European cloud servers.</summary>
    eu = 0x1,
    /// <summary>United States (continental) cloud servers.</summary>
    us = 0x2,
    /// <summary>Asian cloud servers (Singapore).</summary>
    asia = 0x4,
    /// <summary>Japanese cloud servers.</summary>
    jp = 0x8,
    /// <summary>Australia cloud servers.</summary>
    au = 0x10,
}


/// <summary>
/// Values here are sequential, not bits: jp is 3 here but 0x8 in CloudRegionFlag. Converting
/// between the two enums therefore needs a mapping, not a cast. none is 4 and au is 5, so new codes
/// belong after au to keep both numbers.
/// </summary>
public enum CloudRegionCode
{
    /// <summary>European cloud servers.</summary>
    eu,
    /// <summary>United States (continental) cloud.</summary>
    us,
    /// <summary>Asian cloud servers (Singapore).</summary>
    asia,
    /// <summary>Japanese cloud servers.</summary>
    jp,
    /// <summary>No region is provided, for example because it was not (yet) fetched from the Name Server.</summary>
    none,
    /// <summary>Australian cloud servers.</summary>
    au,
}


/// <summary>
/// Types of lobbies, which define how rooms are listed and matched.
/// </summary>
public enum LobbyType : byte
{
    /// <summary>Lobbytype Default.</summary>
    Default = 0,
    /// <summary>Lobbytype SqlLobby.</summary>
    SqlLobby = 2,
    /// <summary>Lobbytype AsyncRandomLobby.</summary>
    AsyncRandomLobby = 3
}



/// <summary>
/// Ownership options for PhotonViews, e.g. which options are allowed in a room to gain control over PhotonViews.
/// </summary>
/// <remarks>
/// With ownership "Takeover", requesting an ownership will instantly transfer the ownership
/// to this client. Any client can request!
/// 
/// With ownership "Request", owners are asked for permission to transfer
/// by sending them the OnOwnershipRequest callback. If the current owner agrees, 
/// or the owner does not respond within attr:PhotonNetwork.MaxTransferRetries timeout,
/// the ownership gets transferred.
/// </remarks>
public enum OwnershipOption
{
    /// <summary>Ownership is fixed. Instances stick to their creator (default setting).</summary>
    Fixed,
    
    /// <summary>
    /// Ownership can be taken away from the current owner who can't object.
    /// The ownership gets transferred either way. Use with care!
    /// </summary>
    /// <remarks>
    /// We recommend not allowing this setting.
    /// </remarks>
    Takeover,
    
    /// <summary>
    /// Owners are asked for permission to transfer, by sending them the OnOwnershipRequest callback. 
    /// If the current owner agrees, or the owner does not respond within attr:PhotonNetwork.MaxTransferRetries timeout,
    /// the ownership gets transferred.
    /// </summary>
    Request
}



namespace ExitGames.Client.Photon
{
    ///<summary>Mode for a PhotonNetwork room. Matchmaking can use this to find a room with specific features only.</summary>
    public enum MatchmakingMode : byte {
        /// <summary>Fills up rooms (oldest first) to get players in as few rooms as possible.</summary>
        FillRoom,

        /// <summary>Distributes players across available rooms sequentially but takes filter into account. Without filter, rooms get players evenly distributed.</summary>
        SerialMatching,

        /// <summary>Joins a (fully) random room. Expected properties must match but aside from this, any available room might be selected.</summary>
        RandomMatching
    }

    
    /// <summary>
    /// Flags for property types available in the game/room/lobby system.
    /// </summary>
    /// <remarks>
    /// CAUTION: Not all operations are allowed on all property types. Example: you can't set Lobby 
    /// properties while in a Room. It's best to make available properties very explicit. 
    /// One flag must be combined with or-operator "|" with some other flag(s).
    /// </remarks>
    [System.Flags]
    public enum PropertyTypeFlag : byte
    {
        /// <summary>No property is none! This value should not be used in any operation.</summary>
        None = 0x00,
        /// <summary>Game properties are set when creating a room (custom room properties) or when joining one. Affects matchmaking.</summary>
        Game = 0x01,
        /// <summary>Actor properties are set per player when joining a room. Affects matchmaking.</summary>
        Actor = 0x02,
        /// <summary>Used as flag to get both lists. See: "Type of properties".</summary>
        GameAndActor = 0x03
    }


    /// <summary>
    /// Defines how a room is joined.
    /// </summary>
    public enum JoinMode : byte {
        /// <summary>Regular join. The room must exist.</summary>
        Default,

        /// <summary>Joins the room or creates it if it doesn't exist.</summary>
        CreateIfNotExists,

        /// <summary>Joins the room or rejoins it if this client was in it before.</summary>
        JoinOrRejoin,

        /// <summary>Only rejoins a room this client was in before.</summary>
        RejoinOnly
    }

    
    /// <summary>
    /// Lets you choose the group of players in a room that receives an event.
    /// </summary>
    public enum ReceiverGroup : byte
    {
        /// <summary>The default value, which is safe to use always. Events are sent to all players in the same Room, except this client (the sender).</summary>
        Others,
        
        /// <summary>This option will send the event/operation to all players in the same room, including the client itself (sender).</summary>
        All,
        
        /// <summary>Sends the event to the Master Client of this Room, only. Use with caution as the Master Client might change. Even when you filter messages for "the master client" on the receiving side, you might still get messages if the sender didn't notice the change yet.</summary>
        MasterClient
    }

}
