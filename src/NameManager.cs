/*
 * Forwards a save to the name applier at index, which must be within the array.
 */
using UnityEngine;

public class NameManager : MonoBehaviour 
{
	[SerializeField]
	private NameApplier[] nameAppliers;

	public int index;

	public void SaveActiveName()
	{
		GetActiveNameApplier().SaveNewName();
	}

	public NameApplier GetActiveNameApplier()
	{
		return nameAppliers[ index ];
	}
}
