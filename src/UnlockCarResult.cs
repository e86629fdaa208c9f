/*
 * Pairs a return code with the car an unlock attempt concerns.
 */
using UnityEngine;

public class UnlockCarResult
{
    public ReturnCode Code;
    public CarInfo Car;
}
