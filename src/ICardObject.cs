/*
 * Exposes a card's Transform through an interface.
 */
using UnityEngine;

public interface ICardObject
{
    Transform transform { get; }
}
