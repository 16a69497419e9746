/*
 * Rebuilds a firing enviromod from compiled content. The reader fills a content record one field
 * at a time, then passes it to the enviromod factory, which builds the object that is returned.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace DordeRa
{
    public class FiringEnviromodReader : ContentTypeReader<FiringEnviromod>
    {
        protected override FiringEnviromod Read(ContentReader input, FiringEnviromod existingInstance)
        {
            FiringEnviromodContent fireRead = new FiringEnviromodContent();

            // Fields must be read in exactly the order they were written. Strings, animations and
            // the position go through ReadObject, and plain floats through ReadSingle. Reordering
            // a read or changing its type shifts every later field.
            fireRead.assetName = input.ReadObject<string>();
            fireRead.restTexture = input.ReadObject<string>();
            fireRead.stalledTexture = input.ReadObject<string>();
            fireRead.hasBallAnim = input.ReadObject<Animation>();
            fireRead.firingAnim = input.ReadObject<Animation>();
            fireRead.stallAnim = input.ReadObject<Animation>();
            fireRead.cueName = input.ReadObject<string>();
            fireRead.color = input.ReadObject<string>();
            fireRead.position = input.ReadObject<Vector2>();
            fireRead.cannonPower = input.ReadSingle();
            fireRead.initAngle = input.ReadSingle();
            fireRead.finalAngle = input.ReadSingle();
            fireRead.rotRate = input.ReadSingle();
            fireRead.rotType = input.ReadObject<string>();
            fireRead.motionData = input.ReadObject<string>();
            fireRead.collideTime = input.ReadSingle();

            return EnviromodFactory.ProcessFiringEnviromod(fireRead);
        }
    }
}
