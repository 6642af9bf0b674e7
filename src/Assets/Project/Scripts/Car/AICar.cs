/// <summary>
/// The AI's car: the physics of Car, driven by CarAI through TorqueInput and SteerInput.
/// </summary>
public class AICar : Car
{
}
