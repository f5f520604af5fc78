/*
* Clase base para todos los objetos en escena 
*/
public class ObjectBase
{
    
    /*
    * Metodo para leer datos que representan un frame de cada objeto.
    */
    public virtual void ReadData(IxdeviaDataProcessor ixdeviaDataProcessor)
    {
    }
}
