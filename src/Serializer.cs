/*
 * Flattens SphericalHarmonicsL2 probes into a float array and rebuilds them from one, and adds a
 * Stream extension that reads a stream into a byte array.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public static class Serializer
{
    public static float[] SerializeSH(SphericalHarmonicsL2[] probes)
    {
        List<float> sh_arr = new List<float>();

        for(int i=0; i < probes.Length ; i++)
        {
            // Each probe adds 27 floats: 3 colour channels of 9 coefficients, channel by channel.
            // Two probes give 54.
            for(int j=0; j<3;j++)
            {
                for(int k=0;k<9;k++)
                {
                    sh_arr.Add(probes[i][j,k]);
                }
            }
        }
        return sh_arr.ToArray();
    }

    public static SphericalHarmonicsL2[] DeSerializeSH(float[] array)
    {
        int counter = 0;
        // Integer division drops any trailing partial probe, so 60 floats give 2 probes and the
        // last 6 are ignored.
        SphericalHarmonicsL2[] probes = new SphericalHarmonicsL2[array.Length/27];
        for (int i = 0; i < probes.Length; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                for (int k = 0; k < 9; k++)
                {
                    probes[i][j,k] = array[counter];
                    counter++;
                }
            }
        }
        return probes;
    }

    public static Byte[] ToBytes(this Stream input)
    {
       
        // Reads 16 KB chunks from the stream's current position until Read returns 0, so the
        // stream is consumed to its end.
        byte[] buffer = new byte[16 * 1024];
        using (MemoryStream ms = new MemoryStream())
        {
            int read;
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                ms.Write(buffer, 0, read);
            }
            return ms.ToArray();
        }
    }
}
