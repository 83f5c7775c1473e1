/*
 * Test helpers for splitting socket data, simulating clicks, and building, comparing and checking
 * card sets. RandomCardNos either makes independent draws or takes a shuffled pick from
 * AiUnits.getAllCards through RandomSelect.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System;
using System.Collections.Generic;
using Components.Card;
using ChinesePokerAI;

namespace Common.Test{
	
	public static class TestUtil{
		
		
		public static List<string> parseSocketData(string socketData)
		{
			// Tabs and carriage returns both split, and empty pieces are dropped, so "a\t\tb\r"
			// yields two entries.
			return new List<string>(socketData.Split(new []{'\t','\r'},StringSplitOptions.RemoveEmptyEntries));
		}
		
		
        /// <summary>
        /// Simulate the user click the button for 'obj'
        /// </summary>
        /// <param name="obj">Object.</param>
        public static void ButtonClickEvent(GameObject obj)
        {
            UnityEngine.EventSystems.PointerEventData eventData = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            eventData.button = UnityEngine.EventSystems.PointerEventData.InputButton.Left;
			UnityEngine.EventSystems.ExecuteEvents.Execute(obj,
				eventData ,
				UnityEngine.EventSystems.ExecuteEvents.pointerClickHandler );
        }
		
		public static IEnumerable<T> RandomSelect<T>(this IList<T> list ,int count)
		{
			// Zero or less becomes 1, and anything above the list size becomes that size.
			count = Mathf.Clamp (count, 1, list.Count);
			System.Random rd = new System.Random ();
			return list.OrderBy(c=>rd.Next()).Take(count);
		}

		public static TCardNo[] CardNos (this IEnumerable<CardSpriteBase> cards){
			return cards.Select(c=>(TCardNo)c.Value).ToArray();
		}

		public static bool ElementsEquals<T>(this IEnumerable<T> a, IEnumerable<T> b){
			// Acts as a set comparison with equal counts, so [1,1,2] and [1,2,2] count as equal.
			return a.Count() == b.Count() && !a.Except(b).Any() && !b.Except(a).Any();
		}

		public static  TCardNo[] RandomCardNos (int count,bool couldRepeat = false){

			if (count <= 0) {
				
				return null;
			}

			// Beyond 54, distinct cards cannot fill the request, so draws switch to repeating.
			// Range with int bounds excludes 55, giving 1 to 54.
			if (count > 54) {
			
				couldRepeat = true;
			}

			TCardNo[] cardNos = new TCardNo[count];

			if (couldRepeat) {
				for (int i = 0; i < cardNos.Length; i++) {
					cardNos [i] = (TCardNo)UnityEngine.Random.Range (1, 55);
				}
			} else {
				cardNos = AiUnits.getAllCards ().RandomSelect (count).ToArray ();
			}

			return cardNos;
		}

		// 判断数组里是否有重复的元素
		public static bool HasDuplicateElements<T>(this IEnumerable<T> array)
		{
			return  array.GroupBy(n => n).Any(g => g.Count()>1);
		}
		
		
	}
}
