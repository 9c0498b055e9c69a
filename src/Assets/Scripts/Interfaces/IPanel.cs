/*
 * The base panel contract, with boolean setters for sequence and dive modes.
 */
using UnityEngine;

public interface IPanel
{
    void SetSequence(bool setTo);
    void SetDive(bool setTo);
}
