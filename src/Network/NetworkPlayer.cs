/*
 * Holds a player's display name, which can be changed, and the client guid fixed at construction.
 */
using System;

namespace FantasyMaps.Network
{
    class NetworkPlayer
    {
        string m_sName;
        Guid m_guidClient;

        public string Name {  get { return m_sName; } set { m_sName = value; } }
        public Guid ClientGuid { get { return m_guidClient; } }

        public NetworkPlayer( string Name, Guid NetGuid)
        {
            m_sName = Name;
            m_guidClient = NetGuid;
        }
    }
}
