/*
 * Content reader that rebuilds an EnviromodManager from two arrays read in stream order, firing
 * enviromods first and then obstacles. It merges them into one array with obstacles first; 3
 * obstacles and 2 firing ones land at indexes 0–2 and 3–4.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    /// <summary>
    /// reads an EnviromodManager from content
    /// </summary>
    internal class EnviromodManagerReader : ContentTypeReader<EnviromodManager>
    {
        protected override EnviromodManager Read(ContentReader input,
                EnviromodManager existingInstance)
        {

            FiringEnviromod[] firingEnvs = input.ReadObject<FiringEnviromod[]>();
            Obstacle[] obstacles = input.ReadObject<Obstacle[]>();
            
            Enviromod[] envs = new Enviromod[firingEnvs.Length + obstacles.Length];
            obstacles.CopyTo(envs, 0);
            firingEnvs.CopyTo(envs, obstacles.Length);

            return new EnviromodManager(envs);
        }
    }
}
