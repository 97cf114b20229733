/*
 * Declares a controller class with no members or behaviour.
 */
namespace Assets.Code.Init {
  public class MainController {
    
  }
}
