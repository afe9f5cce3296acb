/*
 * Declares empty MonoBehaviour classes, one per item kind; with no fields or methods, attaching
 * one adds only a component of that type.
 */
using UnityEngine;

public class NetItemAreaBuff : MonoBehaviour
{
	
}
public class NetItemAreaBuffAndHealthOverTime : MonoBehaviour
{
	
}
public class NetItemConcussionBomb : MonoBehaviour
{
	
}
public class NetItemEarthquake : MonoBehaviour
{
	
}
public class NetItemHealthAndBuff : MonoBehaviour
{
	
}
public class NetItemHealthOverTime : MonoBehaviour
{
	
}
public class NetItemHeroBuff : MonoBehaviour
{
	
}
public class NetItemHeroBuffPassive : MonoBehaviour
{
	
}
public class NetItemTeleport : MonoBehaviour
{
	
}
