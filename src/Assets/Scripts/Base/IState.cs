/// <summary>
/// Contract for one state: Enter receives the owning BaseController, the other members receive
/// player actions, checks and hits, and Exit leaves it.
/// </summary>
public interface IState
{
    bool AskDoc { set; }

    void Enter(BaseController controller);

    void Update();

    void OnSelect();

    void EnterDisco();

    void BeatIt();

    void Mediate();

    void AskDocumentation(bool dialogue = true);

    void CheckDocumentation(InputManager.DocumentCheck kindCheck, bool? isCorrect);

    void CheckMoney(uint money);

    void InspectCustomer(InputManager.KindInspection kindInspection);

    void Exit();

    void GetHit();

    void Hit();
}
