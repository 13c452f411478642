// Stand-in for UnityEngine's Joint and CharacterJoint (engine not available here): state only.
using System;

namespace UnityEngine
{
	public class Joint : Component
	{
		[SerializeField] Rigidbody m_ConnectedBody;

		public Rigidbody connectedBody { get { return m_ConnectedBody; } set { m_ConnectedBody = value; } }
	}

	public class CharacterJoint : Joint
	{
	}
}
