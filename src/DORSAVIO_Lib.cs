namespace DORSAVIO_Lib
{
}
