/*
 * A plain GridCard subclass plus a context-menu helper that fills a grid with instances of it and
 * clears it again.
 */
using Components.Layout.Responsive;
using UnityEngine;
using UnityEngine.UI;

namespace Components.Layout.Responsive
{
	public class TestCard : GridCard
	{
		
	}
    
	public class TestDynamicCard : MonoBehaviour
	{
		public  TestCard cardPrefab;
		public  ResponsiveGrid grid;

		[ContextMenu("Create")]
		public void CreateCards()
		{
			var mainCard = Instantiate(cardPrefab);
			grid.AddCard(mainCard);

			// Adds single cells at (1,1) and (2,2). The first card keeps the range from the
			// prefab.
			for (var i = 1; i < 3; i++)
			{
				var cardx = Instantiate(cardPrefab);
				grid.AddCard(cardx, new CellRange(i, i, 1, 1));
			}
		}
		
		[ContextMenu("Clear")]
		public void RemoveCards()
		{
			grid.Clear();
		}
	}
}
