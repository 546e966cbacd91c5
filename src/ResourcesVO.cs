/*
 * Serializable value object that holds three resource amounts, with a reset, a zero factory and
 * component-wise comparison operators.
 */
using UnityEngine;

[System.Serializable]
public class ResourcesVO
{

	public System.Single tools;

	public System.Single supplies;

	public System.Single decorations;

	public ResourcesVO()
	{

	}

	/// <summary>
	/// Parameters come in the order supplies, tools, decorations, which is not the order the fields
	/// are declared in.
	/// </summary>
	public ResourcesVO(float _supplies, float _tools, float _decorations)
	{
		this.supplies = _supplies;
		this.tools = _tools;
		this.decorations = _decorations;
	}

	public void Reset()
	{
		tools = 0.0f;
		supplies = 0.0f;
		decorations = 0.0f;
	}

	#region static statements
	/// <summary>
	/// Each get builds a new instance, so a caller can change the returned object without affecting
	/// other callers.
	/// </summary>
	public static ResourcesVO Zero
	{
		get
		{
			return new ResourcesVO (0f, 0f, 0f);
		}
	}

	/// <summary>
	/// Each operator is true only if its test holds for all three components, so for (1,5,1)
	/// against (2,2,2) both &gt;= and &lt;= are false. A null operand throws when its fields are
	/// read.
	/// </summary>
	public static bool operator >(ResourcesVO r1, ResourcesVO r2)
	{
		return ((r1.supplies > r2.supplies) && (r1.tools > r2.tools) && (r1.decorations > r2.decorations));
	}

	public static bool operator <(ResourcesVO r1, ResourcesVO r2)
	{
		return ((r1.supplies < r2.supplies) && (r1.tools < r2.tools) && (r1.decorations < r2.decorations));
	}

	public static bool operator >=(ResourcesVO r1, ResourcesVO r2)
	{
		return ((r1.supplies >= r2.supplies) && (r1.tools >= r2.tools) && (r1.decorations >= r2.decorations));
	}

	public static bool operator <=(ResourcesVO r1, ResourcesVO r2)
	{
		return ((r1.supplies <= r2.supplies) && (r1.tools <= r2.tools) && (r1.decorations <= r2.decorations));
	}
	#endregion
}
