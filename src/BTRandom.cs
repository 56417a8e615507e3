/*
 * Deterministic integer generator: two seeds drive a linear congruential step modulo int.MaxValue,
 * so equal seeds yield equal sequences.
 */
using System;
using UnityEngine;

//伪随机
public class BTRandom : System.Random
{
    /// <summary>
    /// M (int.Max)
    /// </summary>
    public const int M = int.MaxValue;
    private int m_nSeedA;
    private int m_nSeedB;
    private Int64 m_lr;

    public BTRandom(int nA, int nB)
    {
        m_nSeedA = nA;
        m_nSeedB = nB;
    }

    public override int Next()
    {
        // The state starts at 0, so seeds (3, 7) give 7, then 28, then 91.
        m_lr = (m_nSeedA * m_lr + m_nSeedB) % M;
        return (int)m_lr;
    }

    public override int Next(int nMin, int nMax)
    {
        // Both bounds are inclusive, so Next(5) can return 5; Next(2, 4) maps a raw 28 to 2 + 28 %
        // 3 = 3.
        return nMin + (Next() % (nMax - nMin + 1));
    }

    public override int Next(int maxValue)
    {
        return Next(0, maxValue);
    }

    public override void NextBytes(Byte[] buffer)
    {
        throw new Exception("NoImplement");
    }

    public override double NextDouble()
    {
        throw new Exception("NoImplement");
    }

    protected override double Sample()
    {
        throw new Exception("NoImplement");
    }
}
