namespace SimpleAI.Navigation
{
	public interface IPlanningWorld
	{
		/// <summary>
		/// Returns the valid graph neighbors of the input node index.
		/// 
		/// Each neighbor is added to the input neighbors array, and
		/// the number of neighbors added to the neighbors array is
		/// returned by the function.
		/// </summary>
		int GetNeighbors(int index, ref int[] neighbors);

		int GetNumNodes();

		float GetHCost(int startNodeIndex, int destNodeIndex);

		float GetGCost(int startNodeIndex, int destNodeIndex);

		bool IsNodeBlocked(int index);
	}
}
